/// <summary>
/// 技能_禁止跳跃：玩家在区域内不能跳跃
/// </summary>
[SkillInfo(Name = "禁止跳跃", AffectTargetType = "Player")]
public class SK_NoJumping : Skill
{
    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        // Units without SK_PlayerControl are left alone.
        SK_PlayerControl pc = targetUnit.GetSkill(typeof(SK_PlayerControl)) as SK_PlayerControl;
        if (pc != null && TargetDetection(targetUnit))
        {
            pc.SetJumpActive(false);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        SK_PlayerControl pc = targetUnit.GetSkill(typeof(SK_PlayerControl)) as SK_PlayerControl;
        if (pc == null || !TargetDetection(targetUnit))
        {
            return;
        }
        //还在别的禁止跳跃区域内（相连的区域）时保持禁止
        Unit[] units = targetUnit.uc ? targetUnit.uc.GetAllCollisionUnit() : new Unit[0];
        for (int i = 0; i < units.Length; i++)
        {
            if (units[i] != unit && units[i].GetSkill(typeof(SK_NoJumping)) != null)
            {
                return;
            }
        }
        pc.SetJumpActive(true);
    }
}
