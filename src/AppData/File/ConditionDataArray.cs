/// <summary>
/// 条件数组：所有条件成立时为真
/// 作为参数类型时，编辑器为它选择条件函数
/// </summary>
public class ConditionDataArray : FunctionDataArray
{
}
