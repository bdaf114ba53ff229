/// <summary>
/// 动作数组：按顺序运行每个动作
/// 作为参数类型时，编辑器为它选择动作函数
/// </summary>
public class ActionDataArray : FunctionDataArray
{
}
