/*
 * On touching a unit of targetType (Obstacle by default), kills the skill's own unit and makes the
 * death vanish after 0.1 s.
 */
using static Data;
using UnityEngine;

/// <summary>
/// 技能_碰撞死亡
/// </summary>
[SkillInfo(Name = "碰撞死亡")]
public class SK_CollisionDeath : Skill
{
    [Info(Name = "目标类型")]
    public string targetType = "Obstacle";
    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (TargetDetection(targetUnit, targetType)) {
            unit.Kill();
            unit.SetDeathVanishTime(0.1f);
        }
    }
}
