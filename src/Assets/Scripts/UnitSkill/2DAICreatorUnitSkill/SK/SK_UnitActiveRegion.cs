/*
 * Sorts entering units into players, those passing TargetDetection, and all others. Other units
 * are paused on entry when no player is inside. The first player to enter unpauses them all, and
 * the last player to leave pauses them all. A non-player unit that leaves is unpaused and no
 * longer tracked. A unit already in a list is ignored on entry.
 */
using System.Collections.Generic;

/// <summary>
/// 技能_单位活跃区域：区域内的单位只在有玩家进入区域时活跃，没有玩家时暂停
/// </summary>
[SkillInfo(Name = "单位活跃区域", AffectTargetType = "Player")]
public class SK_UnitActiveRegion : Skill
{
    //区域内的单位（不包括玩家）
    private List<Unit> unitList = new List<Unit>();
    //区域内的玩家
    private List<Unit> playerList = new List<Unit>();

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (TargetDetection(targetUnit))
        {
            if (!playerList.Contains(targetUnit))
            {
                playerList.Add(targetUnit);
                // Acts only on the change from 0 to 1 player; a second player entering changes
                // nothing.
                if (playerList.Count == 1)
                {
                    SetUnitsActive(true);
                }
            }
        }
        else if (!unitList.Contains(targetUnit))
        {
            unitList.Add(targetUnit);
            if (playerList.Count == 0)
            {
                targetUnit.Pause();
            }
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        // Remove returns true only for a tracked player. Example: two players inside, one leaves:
        // count 1, the units stay active.
        if (playerList.Remove(targetUnit))
        {
            if (playerList.Count == 0)
            {
                SetUnitsActive(false);
            }
        }
        else if (unitList.Remove(targetUnit))
        {
            //离开区域的单位不再受区域控制
            targetUnit.UnPause();
        }
    }

    private void SetUnitsActive(bool be)
    {
        // Units that no longer exist are dropped before Pause or UnPause is called on them.
        unitList.RemoveAll(u => u == null);
        for (int i = 0; i < unitList.Count; i++)
        {
            if (be)
            {
                unitList[i].UnPause();
            }
            else
            {
                unitList[i].Pause();
            }
        }
    }
}
