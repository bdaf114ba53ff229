/*
 * Each physics step, every unit in the inherited contact list moves by the belt unit's direction ×
 * speed × fixedDeltaTime. ContactCondition admits only contacts that have a unit and the Up
 * direction, so only riders are carried.
 */
using UnityEngine;

/// <summary>
/// 技能_传送带：站在上面的单位沿着传送带的方向移动
/// </summary>
[SkillInfo(Name = "传送带")]
public class SK_ConveyerBelt : ContactSkill
{
    [Info(Name = "传送速度")]
    public float speed = 2;

    //只传送站在上面的单位
    public override bool ContactCondition(UnitCollider.CollisionInfo ci)
    {
        return ci.unit != null && ci.cd == UnitCollider.CollisionInfo.CollisionDirection.Up;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        // Example: speed 2 and fixedDeltaTime 0.02 move riders 0.04 along the direction each step.
        Vector2 offset = unit.GetDirection() * speed * Time.fixedDeltaTime;
        for (int i = 0; i < list.Count; i++)
        {
            // Entries whose unit is missing or dead are skipped.
            if (list[i].unit != null && !list[i].unit.IsDeath())
            {
                list[i].unit.SetPosOffset(offset);
            }
        }
    }
}
