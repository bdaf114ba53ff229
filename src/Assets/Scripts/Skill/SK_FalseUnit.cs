/*
 * Makes a unit translucent while Player targets are inside its trigger. Entering targets are added
 * once to targetUnitList and the colour alpha drops to alpha. When the list empties on exit, full
 * opacity returns, unless permanentDisplay keeps the unit translucent after the first reveal.
 * Sorting order is set to 2 at init.
 */
using System.Collections.Generic;
using UnityEngine;

[SkillInfo(Name = "虚假单位")]
public class SK_FalseUnit : Skill
{
    [Info(Name = "永久显示")]
    public bool permanentDisplay;

    [Info(Name = "透明度")]
    public float alpha = 0.2f;

    string targetType = "Player";

    List<Unit> targetUnitList = new List<Unit>();

    protected override void OnInit()
    {
        base.OnInit();
        if (c2d)
        {
            c2d.isTrigger = true;
        }

        unit.SetSortingOrder(2);
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (TargetDetection(targetUnit, targetType))
        {
            if (!targetUnitList.Contains(targetUnit))
            {
                targetUnitList.Add(targetUnit);
            }
        }

        // Show runs on any entry while the list is non-empty, even for a non-matching unit.
        if (targetUnitList.Count >= 1)
        {
            Show();
        }
    }

    public void Show()
    {
        unit.SetColor(new Color(1, 1, 1, alpha), true);
    }

    public void Hide()
    {
        unit.SetColor(new Color(1, 1, 1, 1), true);
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (targetUnitList.Contains(targetUnit))
        {
            targetUnitList.Remove(targetUnit);
        }

        if (permanentDisplay)
        {
            return;
        }

        if (targetUnitList.Count <= 0)
        {
            Hide();
        }
    }
}
