/*
 * After an initial delay, switches between cool for coolTime seconds and hot for hotTime seconds,
 * timed in physics steps. Enter and exit events keep a list of touching units. Turning hot tints
 * the unit red and damages every touching unit once. A unit that enters while the trap is hot is
 * damaged on entry. A unit that stays on the trap is hit once per hot phase. Damage only reaches
 * live units that pass TargetDetection.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能_炙热陷阱：每隔一段时间变得炙热，炙热时伤害碰到它的单位
/// </summary>
[SkillInfo(Name = "炙热陷阱", AffectTargetType = "Player,Destructable", TargetType = SkillData.TargetType.PlayerUnit)]
public class SK_HotTrap : Skill
{
    [Info(Name = "伤害值")]
    public float damage = 1;

    [Info(Name = "延时")]
    public float delay = 0;

    [Info(Name = "冷却时间")]
    public float coolTime = 2;

    [Info(Name = "炙热时间")]
    public float hotTime = 1;

    private float time_;
    private bool isHot;
    //碰到陷阱的单位
    private List<Unit> unitList = new List<Unit>();

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        // The delay field itself is decremented, so it is used up once and never restarts.
        if (delay > 0)
        {
            delay -= Time.fixedDeltaTime;
            return;
        }
        // Resetting time_ to 0 drops any overshoot. Example: coolTime 2 and hotTime 1 make the
        // trap hot at 2 s, cool at 3 s, and hot again at 5 s.
        time_ += Time.fixedDeltaTime;
        if (!isHot && time_ >= coolTime)
        {
            time_ = 0;
            SetHot(true);
        }
        else if (isHot && time_ >= hotTime)
        {
            time_ = 0;
            SetHot(false);
        }
    }

    private void SetHot(bool be)
    {
        isHot = be;
        if (us)
        {
            if (be)
            {
                us.SetColorScale(new Color(1, 0.35f, 0.35f, 1));
            }
            else
            {
                us.SetColorToDefault();
            }
        }
        if (be)
        {
            // Loops over a copy, so the loop is unaffected if unitList changes while damage is
            // dealt.
            Unit[] units = unitList.ToArray();
            for (int i = 0; i < units.Length; i++)
            {
                Damage(units[i]);
            }
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        // Guards against listing a unit twice when it enters again before an exit is seen.
        if (!unitList.Contains(targetUnit))
        {
            unitList.Add(targetUnit);
        }
        if (isHot)
        {
            Damage(targetUnit);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        unitList.Remove(targetUnit);
    }

    private void Damage(Unit target)
    {
        if (target != null && !target.IsDeath() && TargetDetection(target))
        {
            target.Damage(damage);
        }
    }
}
