/*
 * Adds physics-step time and, every interval seconds, spawns a unit of type unitData at this
 * unit's position. The new unit is linked back through SetAssUnit, gets the same rotation and a
 * slightly larger depth, and moves off along this unit's direction at unitMoveSpeed.
 */
using UnityEngine;

/// <summary>
/// 技能_发射单位：每隔一段时间向单位的方向发射一个单位（子弹发射器）
/// </summary>
[SkillInfo(Name = "发射单位")]
public class SK_LaunchUnit : Skill
{
    private UnitData unitData_;

    [Info(Name = "单位类型", SetType = typeof(UnitData))]
    public string unitData = "Bullet";

    [Info(Name = "发射间隔")]
    public float interval = 1;
    private float interval_;

    [Info(Name = "单位移动速度")]
    public float unitMoveSpeed = 5;

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        interval_ += Time.fixedDeltaTime;
        // Example: interval 1 with fixedDeltaTime 0.02 fires every 50 steps. An interval of 0 or
        // less fires every step.
        if (interval_ >= interval)
        {
            interval_ = 0;
            Launch();
        }
    }

    private void Launch()
    {
        // Looked up on the first launch and cached, so later changes to unitData are not picked
        // up.
        if (unitData_ == null)
        {
            unitData_ = GameData.GetInstance().uda.GetUnitData(unitData);
        }
        Vector2 dir = unit.GetDirection();
        Vector2 pos = unit.GetPos();
        Unit newUnit = Unit.Create(unitData_, pos);
        newUnit.SetAssUnit(unit);
        newUnit.SetDepth(unit.GetDepth() + 0.01f);
        newUnit.SetRotate(unit.GetRotate());
        // pos + dir is one unit ahead along the facing direction, which sets the heading of the
        // movement.
        newUnit.LastsMove_SpeedDir(unitMoveSpeed, pos + dir, 0);
    }
}
