/*
 * Gates the other interactive skills on its unit behind requirements. SetLockState gives this
 * skill the lock flag as CanInteractive and every other InteractiveSkill the opposite, so the lock
 * itself is interactive exactly when the rest are blocked. Shortly after start, only the level
 * check sets the state. When an interacting unit first enters, the level, resource, item and
 * condition checks must all pass to unlock. OnPointing sets leadLevel.
 */
using UnityEngine;

[Info(Name = "交互锁定")]
public class SK_InteractiveLock : InteractiveSkill, IPointing
{
    [Info(Name = "前置关卡")]
    public Unit leadLevel;

    SK_LoadGame leadLevelSK;

    [Info(Name = "需求物品")]
    public ItemData[] needItem;

    [Info(Name = "需求物品数量")]
    public int[] needItemCount;

    [Info(Name = "需求资源名字")]
    public string[] needResource;

    [Info(Name = "需求资源数量")]
    public int[] needResourceCount;

    [Info(Name = "需求条件")]
    public ConditionDataArray needCondition;

    [Info(Name = "星星需求数量")]
    public int starNeedCount = -1;

    [Info(Name = "检测全部")]
    public bool checkAll;

    public void OnPointing(Unit target)
    {
        leadLevel = target;
    }

    protected override void OnStart_()
    {
        if (leadLevel != null)
        {
            // leadLevelSK is resolved once here, so a later OnPointing does not change which level
            // is checked.
            leadLevelSK = (SK_LoadGame)leadLevel.GetSkill(typeof(SK_LoadGame));
        }

        Timer.Create(SetLockInitState, 0.01f);
    }

    public override void OnFirstEnter_InteractiveUnit(Unit interactiveUnit)
    {
        base.OnEnter_InteractiveUnit(interactiveUnit);
        SetLockState(!LevelCheck() || !ResourceCheck(interactiveUnit) || !ItemCheck(interactiveUnit) || !ConditionCheck(interactiveUnit));
    }

    bool LevelCheck()
    {
        bool be = true;

        var leadLevelSK = this.leadLevelSK;
        // Walks the lead levels: each SK_LoadGame needs a cd with star at least starNeedCount.
        // With checkAll, it follows each level's leadLevel; otherwise only the first is checked.
        // No lead level passes, and a null cd fails.
        while (leadLevelSK != null)
        {
            if (leadLevelSK != null && leadLevelSK.cd != null && leadLevelSK.cd.star >= starNeedCount)
            {
                if (checkAll && leadLevelSK.leadLevel != null)
                {
                    leadLevelSK = (SK_LoadGame)leadLevelSK.leadLevel.GetSkill(typeof(SK_LoadGame));
                }
                else
                {
                    leadLevelSK = null;
                }
            }
            else
            {
                return false;
            }
        }

        return be;
    }

    bool ItemCheck(Unit unit)
    {
        bool be = true;

        // Each needed item must exist in the unit's SK_ItemControl with canUseCount at least its
        // matching count; a needItem of length 2 with only one count fails on the second item.
        if (needItem != null && needItem.Length > 0)
        {
            SK_ItemControl ic = (SK_ItemControl)unit.GetSkill(typeof(SK_ItemControl));

            if (ic == null)
            {
                return false;
            }

            for (int i = 0; i < needItem.Length; i++)
            {
                ItemData id = ic.GetItem(needItem[i]);

                if (id == null)
                {
                    return false;
                }

                if (i < needItemCount.Length)
                {
                    if (id.canUseCount >= needItemCount[i])
                    {
                        be = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        return be;
    }

    bool ResourceCheck(Unit unit)
    {
        bool be = true;

        // Resources come from GameResourceManager, not the unit, and checking is skipped when
        // needResourceCount is empty, even if names are listed.
        if (needResource != null && needResourceCount.Length > 0)
        {
            for (int i = 0; i < needResource.Length; i++)
            {
                GameResourceData rd = GameResourceManager.GetResourceData(needResource[i]);

                if (rd == null)
                {
                    return false;
                }

                if (i < needResourceCount.Length)
                {
                    if (rd.value >= needResourceCount[i])
                    {
                        be = true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        return be;
    }

    bool ConditionCheck(Unit unit)
    {
        if (needCondition == null)
        {
            return true;
        }

        // The static pair is set so the condition sees this unit as trigger and the entering unit
        // as target, then cleared.
        Unit.triggerUnit = this.unit;
        Unit.targetUnit = unit;
        bool be = needCondition.CheckingCondition();
        Unit.triggerUnit = null;
        Unit.targetUnit = null;

        return be;
    }

    void SetLockInitState()
    {
        SetLockState(!LevelCheck());
    }

    void SetLockState(bool be)
    {
        Skill[] sks = unit.GetAllSkill();
        for (int i = 0; i < sks.Length; i++)
        {
            // The lock skips itself here and sets its own flag after the loop.
            if (sks[i] != this && sks[i] is InteractiveSkill)
            {
                ((InteractiveSkill)sks[i]).CanInteractive = !be;
            }
        }

        CanInteractive = be;
    }
}
