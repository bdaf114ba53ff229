/// <summary>
/// 单位状态
/// </summary>
public class UnitState
{
    /// <summary>
    /// Both fields are static, so one value is kept for the whole program rather than one per unit.
    /// </summary>
    [FunctionInfoAttribute(Name = "最后添加的状态")]
    public static UnitState lastAddState;
    [FunctionInfoAttribute(Name = "最后移除的状态")]
    public static UnitState lastRemoveState;

    public UnitStateType type;

    public static UnitState Create(UnitStateType type)
    {
        UnitState us = new UnitState();
        us.type = type;
        return us;
    }
}
