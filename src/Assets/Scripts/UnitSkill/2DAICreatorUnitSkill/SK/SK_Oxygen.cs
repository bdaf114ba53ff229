/*
 * Tracks, for each qualifying unit inside the area, how long it has stayed, adding fixedDeltaTime
 * each physics step. A unit that reaches oxygenTime is removed and killed. Leaving the area
 * deletes the entry, so entering again starts from zero. Entries for missing or dead units are
 * dropped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能_氧气：单位在区域（水）里停留超过氧气时间就会死亡，离开区域后恢复
/// </summary>
[SkillInfo(Name = "氧气", AffectTargetType = "Player")]
public class SK_Oxygen : Skill
{
    [Info(Name = "氧气时间", Explain = "在区域内能停留的最长时间（秒）")]
    public float oxygenTime = 10;

    //区域内的单位和已经停留的时间
    private Dictionary<Unit, float> timeDic = new Dictionary<Unit, float>();

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);
        if (TargetDetection(targetUnit) && !timeDic.ContainsKey(targetUnit))
        {
            timeDic.Add(targetUnit, 0);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);
        timeDic.Remove(targetUnit);
    }

    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        // The loop works on a copy of the keys because it removes entries and changes values,
        // which would break an enumeration of the dictionary itself.
        foreach (Unit u in new List<Unit>(timeDic.Keys))
        {
            if (u == null || u.IsDeath())
            {
                timeDic.Remove(u);
                continue;
            }
            timeDic[u] += Time.fixedDeltaTime;
            // Example: oxygenTime 10 with fixedDeltaTime 0.02 kills the unit after 500 steps
            // inside.
            if (timeDic[u] >= oxygenTime)
            {
                timeDic.Remove(u);
                u.Kill();
            }
        }
    }
}
