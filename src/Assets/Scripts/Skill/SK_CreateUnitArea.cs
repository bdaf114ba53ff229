/*
 * Publishes which create-unit area the main player is in. Entering appends this area to the static
 * createUnitAreaList and sets CurrentEnterUnit. That property's setter stores this skill in the
 * cached archive data and hands the owning unit's rect to level.CreateUnit_Rect. Exiting removes
 * the area from the list. CurrentCreateUnitArea returns the most recently added area, so
 * overlapping areas act like a stack.
 */
using System.Collections.Generic;
using UnityEngine;

[SkillInfo(Name = "创建单位区域", AffectTargetType = "Player")]
public class SK_CreateUnitArea : Skill
{
    public static List<SK_CreateUnitArea> createUnitAreaList = new List<SK_CreateUnitArea>();

    public static SK_CreateUnitArea CurrentCreateUnitArea
    {
        get
        {
            if (createUnitAreaList.Count <= 0)
            {
                return null;
            }
            else
            {
                return createUnitAreaList[createUnitAreaList.Count - 1];
            }
        }
    }

    Unit currentEnterUnit;

    Unit CurrentEnterUnit
    {
        get
        {
            return currentEnterUnit;
        }
        set
        {
            // Clearing a dead unit only drops the reference, leaving the archive entry and level
            // rect as they were.
            if (value == null && currentEnterUnit != null && currentEnterUnit.IsDeath())
            {
                currentEnterUnit = null;
            }
            else
            {
                currentEnterUnit = value;

                if (currentEnterUnit == null)
                {
                    // The archive entry is cleared and the rect reset to an empty Rect only when
                    // no other area still holds the player.
                    if (createUnitAreaList.Count <= 0)
                    {
                        Game.CacheGameArchiveData.CreateUnitAreaSK = null;
                        level.CreateUnit_Rect(new Rect());
                    }
                }
                else
                {
                    Game.CacheGameArchiveData.CreateUnitAreaSK = this;
                    level.CreateUnit_Rect(unit.GetRect());
                }
            }
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        // The list is static, so initializing any area empties it for all instances.
        createUnitAreaList.Clear();
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        if (!TargetDetection(targetUnit))
        {
            return;
        }

        base.OnEnter_Unit(targetUnit);

        if (targetUnit.GetPlayer() && targetUnit.GetPlayer().IsMainPlayer())
        {
            createUnitAreaList.Add(this);
            CurrentEnterUnit = targetUnit;
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        if (CurrentEnterUnit == targetUnit)
        {
            createUnitAreaList.Remove(this);
            CurrentEnterUnit = null;
        }
    }
}
