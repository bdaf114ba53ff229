/*
 * Tracks units that pass TargetDetection inside the area. Each new entry registers this area with
 * GameCamera, and the area is removed when the last unit leaves. IsContainAllPlayer compares the
 * count with players minus dead players: 2 inside, 3 players and 1 dead gives 2 >= 2, which is
 * true.
 */
using System;
using System.Collections.Generic;

[SkillInfo(Name = "显示区域", AffectTargetType = "LocalPlayer")]
public class SK_DisplayArea : Skill
{
    private List<Unit> enterUnitList = new List<Unit>();

    public bool IsContainAllPlayer()
    {
        if (enterUnitList.Count >= PlayerManager.GetPlayerCount() - Game.deathPlayerCount)
        {
            return true;
        }
        return false;
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        if (!TargetDetection(targetUnit))
        {
            return;
        }

        // Duplicate entries are ignored, so one unit counts once.
        if (!enterUnitList.Contains(targetUnit))
        {
            enterUnitList.Add(targetUnit);

            GameCamera.GetInstance().AddDisplayAreaSK(this);
        }
        else
        {
            return;
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        if (enterUnitList.Contains(targetUnit))
        {
            enterUnitList.Remove(targetUnit);

            if (enterUnitList.Count <= 0)
            {
                GameCamera.GetInstance().RemoveDisplayAreaSK(this);
            }
        }
    }
}
