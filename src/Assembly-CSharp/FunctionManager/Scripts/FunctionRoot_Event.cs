using UnityEngine;
/// <summary>
/// 函数的根，搜集合适的函数，用于动态创建函数列表
/// </summary>
public class FunctionRoot_Event
{

}
