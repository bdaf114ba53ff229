/// <summary>
/// 事件数组：运行时把触发器注册到每个事件上
/// 作为参数类型时，编辑器为它选择事件函数
/// </summary>
public class EventDataArray : FunctionDataArray
{
}
