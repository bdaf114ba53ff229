/// <summary>
/// 技能_关卡传送门：玩家进入时，把玩家传送到目标单位所在的关卡和位置（可以跨越关卡）
/// </summary>
[SkillInfo(Name = "关卡传送门", AffectTargetType = "Player")]
public class SK_LevelPortal : Skill, IPointing
{
    //记在玩家单位上：刚传送到的传送门，离开它之前不会再被它传送（防止来回传送）
    const string ARRIVE_PORTAL = "SK_LevelPortal";

    [Info(Name = "目标单位")]
    public Unit targetUnit;

    [Info(Name = "过渡时间")]
    public float time = 1;

    public void OnPointing(Unit target)
    {
        targetUnit = target;
    }

    public override void OnEnter_Unit(Unit enterUnit)
    {
        base.OnEnter_Unit(enterUnit);
        // Skips when there is no destination, the unit does not qualify, or the unit's mark names
        // this portal because it was just sent here.
        if (targetUnit == null || !TargetDetection(enterUnit) || enterUnit.GetValue<Unit>(ARRIVE_PORTAL) == unit)
        {
            return;
        }
        // The mark stores the destination. If the destination is another portal, its own entry
        // check sees itself in the mark and does not send the player back, as with two portals
        // that point at each other.
        enterUnit.AddValue(ARRIVE_PORTAL, targetUnit);
        Game.MovePlayerUnitToLevel(targetUnit.GetLevel(), targetUnit.GetPos(), time);
        MusicManager.CreateSound(MusicManager.Get("TP"), false);
    }

    public override void OnExit_Unit(Unit exitUnit)
    {
        base.OnExit_Unit(exitUnit);
        // The mark is cleared only on leaving the portal it names, so the player can use that
        // portal again after stepping off.
        if (exitUnit.GetValue<Unit>(ARRIVE_PORTAL) == unit)
        {
            exitUnit.RemoveValue(ARRIVE_PORTAL);
        }
    }
}
