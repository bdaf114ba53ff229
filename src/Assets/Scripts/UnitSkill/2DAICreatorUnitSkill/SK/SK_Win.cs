/// <summary>
/// 技能_胜利：玩家碰到出口时游戏胜利
/// </summary>
[SkillInfo(Name = "胜利", AffectTargetType = "Player", TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_Win : Skill
{
    /// <summary>
    /// Game.Win_Net is called with the entering unit's player when that unit passes
    /// TargetDetection; other units are ignored.
    /// </summary>
    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (TargetDetection(targetUnit))
        {
            Game.Win_Net(targetUnit.GetPlayer());
        }
    }
}
