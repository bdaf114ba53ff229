/*
 * Connects a unit's events to movement hooks that subclasses override. AddEvent subscribes
 * AxisMotion and LateFixedUpdate to the unit's events, and RemoveEvent unsubscribes them. Each
 * physics step, OnFixedUpdate calls RunMoveBehavior. The late hook runs only while the skill is
 * enabled.
 */
using UnityEngine;

/// <summary>
/// 行为技能（角色的移动行为：接收玩家的方向输入，在物理更新中执行移动）
/// </summary>
public class BehaviorSkill : Skill
{
    protected CharacterUnit cu
    {
        get { return unit as CharacterUnit; }
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        unit.E_AxisMotion += AxisMotion;
        unit.E_LateFixedUpdate += LateFixedUpdate;
    }

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        unit.E_AxisMotion -= AxisMotion;
        unit.E_LateFixedUpdate -= LateFixedUpdate;
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        RunMoveBehavior();
    }

    void LateFixedUpdate()
    {
        // AxisMotion has no such check, so direction input still reaches the skill while it is
        // disabled.
        if (enabled)
        {
            OnLateFixedUpdate();
        }
    }

    /// <summary>
    /// 玩家方向输入
    /// </summary>
    public virtual void AxisMotion(Vector2 axis)
    {
    }

    /// <summary>
    /// 执行移动行为（每次物理更新）
    /// </summary>
    protected virtual void RunMoveBehavior()
    {
    }

    /// <summary>
    /// 所有单位物理更新之后
    /// </summary>
    public virtual void OnLateFixedUpdate()
    {
    }
}
