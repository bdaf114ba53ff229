/*
 * Two contact-damage skills. SK_CollisionDamage damages any entering unit that passes the target
 * check. SK_CollisionDamage_Monster damages the touching unit unless the contact comes from the
 * kill direction; in that case the monster itself takes the damage and the other unit is bounced
 * away.
 */
using static Data;
using UnityEngine;

/// <summary>
/// 技能_碰撞伤害
/// </summary>
[SkillInfo(Name = "碰撞伤害", AffectTargetType = "Player,Destructable", TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_CollisionDamage : Skill
{
    [Info(Name = "伤害值")]
    public float damage = 1;
    protected override void OnInit()
    {
        base.OnInit();
        canSetEnabled = false;
    }
    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        Damage(targetUnit);
    }
    private void Damage(Unit unit)
    {
        // The parameter shadows the skill's own unit field, so this damages the entering unit.
        if (TargetDetection(unit)) {
            unit.Damage(damage);
        }
    }
}
/// <summary>
/// 技能_碰撞伤害
/// </summary>
[SkillInfo(Name = "碰撞伤害(怪物)", AffectTargetType = "Player", TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_CollisionDamage_Monster : Skill
{
    [Info(Name = "伤害值")]
    public float damage = 0;
    [Info(Name = "是否可击杀(踩死)")]
    public bool canKill = true;
    [Info(Name = "击杀(踩死)方向")]
    public Vector2 killDir = new Vector2(0, 1);
    [Info(Name = "击杀(踩死)反弹力")]
    public float force = 300;
    public override void OnEnter_CollisionInfo(UnitCollider.CollisionInfo ci)
    {
        // Non-targets are filtered out before the base handler runs, so the base never sees them.
        if (!TargetDetection(ci.unit)) {
            return;
        }
        base.OnEnter_CollisionInfo(ci);
        if (ci.unit) {
            // A player landing on top gives cdv (0, 1), which equals the default killDir, so the
            // monster takes the damage and the player gets a push of the normal times 300.
            if (ci.cdv == killDir && canKill) {
                Damage(unit);
                if (ci.unit.cu) {
                    ci.unit.cu.ClearForce();
                    ci.unit.cu.AddForce(ci.normal * force);
                }
            }
            else {
                Damage(ci.unit);
            }
        }
    }
    private void Damage(Unit unit)
    {
        unit.Damage(damage);
    }
}
