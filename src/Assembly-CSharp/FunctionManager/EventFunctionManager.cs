/// <summary>
/// 旧版本的事件函数类，事件已经移到了Game等类中。
/// 只保留类名，旧的触发器数据里的"EventFunctionManager.GameStart"由FunctionManager.Compatible改成"Game.E_GameStart"
/// </summary>
public class EventFunctionManager
{
}
