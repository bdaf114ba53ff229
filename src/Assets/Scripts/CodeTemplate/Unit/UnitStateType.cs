/// <summary>
/// 单位状态类型
/// </summary>
public enum UnitStateType
{
    [Info(Name = "死亡")]
    Death,
    [Info(Name = "暂停")]
    Pause,
}
