using UnityEngine;
/// <summary>
/// 进行函数的根类
/// </summary>
public class FunctionRoot
{


}
