/*
 * Lets a unit use interactive skills on units it touches. On enter, it stores an InteractiveSkill
 * from the other unit in dic, keyed by that unit, and notifies it; on exit, it notifies and
 * removes the entry. Pressing interactionCK runs the first entry in dic that passes its target
 * check and CanInteractive. It then fires the Interaction unit event on both units, setting the
 * static triggerUnit and targetUnit for each and clearing them afterward.
 */
using System.Collections.Generic;
using UnityEngine;

[SkillInfo(Name = "玩家交互")]
public class SK_Interaction : Skill
{
    [Info(Name = "交互按键")]
    public ControlKey interactionCK = ControlKey.Interaction;

    Dictionary<Unit, InteractiveSkill> dic = new Dictionary<Unit, InteractiveSkill>();

    Unit targetUnit;

    InteractiveSkill isk;

    string promptText = "@<InteractionHelp>";

    protected override void SetControlKey()
    {
        base.SetControlKey();
        AddControlKey(interactionCK);
    }

    public override void KeyInputStart()
    {
        base.KeyInputStart();
        // A timeScale of 0 means the game is paused, so presses are ignored.
        if (Time.timeScale == 0)
        {
            return;
        }

        foreach (var item in dic.Values)
        {
            if (item != null && item.TargetDetection(unit, item.InteractiveUnitTargetType) && item.CanInteractive)
            {
                item.OnInteraction(unit);

                Unit.triggerUnit = unit;
                if (item != null && item.unit != null)
                {
                    Unit.targetUnit = item.unit;
                }
                unit.RunUnitEvnet(UnitEvent.Interaction);

                if (item != null && item.unit != null)
                {
                    Unit.triggerUnit = item.unit;
                    Unit.targetUnit = unit;
                    item.unit.RunUnitEvnet(UnitEvent.Interaction);
                }

                Unit.triggerUnit = null;
                Unit.targetUnit = null;

                break;
            }
        }
    }

    public override void OnEnter_Unit(Unit targetUnit)
    {
        base.OnEnter_Unit(targetUnit);

        isk = null;

        var sks = targetUnit.GetAllSkill();
        // Every InteractiveSkill hears the first contact before CanInteractive is read, so one
        // such as SK_InteractiveLock can change that flag first.
        for (int i = 0; i < sks.Length; i++)
        {
            if (sks[i] is InteractiveSkill)
            {
                ((InteractiveSkill)sks[i]).OnFirstEnter_InteractiveUnit(unit);
            }
        }
        for (int i = 0; i < sks.Length; i++)
        {
            if (sks[i] is InteractiveSkill && ((InteractiveSkill)sks[i]).CanInteractive)
            {
                // Later matches overwrite isk, so the last interactive skill on the unit wins.
                isk = (InteractiveSkill)sks[i];
            }
        }

        if (isk != null)
        {
            this.targetUnit = targetUnit;

            // A unit already in dic keeps its stored skill, though the newly found one is still
            // notified.
            if (!dic.ContainsKey(targetUnit))
            {
                dic.Add(targetUnit, isk);
            }

            isk.OnEnter_InteractiveUnit(unit);
        }
    }

    public override void OnExit_Unit(Unit targetUnit)
    {
        base.OnExit_Unit(targetUnit);

        if (dic.ContainsKey(targetUnit))
        {
            this.targetUnit = null;

            isk = dic[targetUnit];
            if (isk != null)
            {
                isk.OnExit_InteractiveUnit(unit);
                isk = null;
            }
            dic.Remove(targetUnit);
        }
    }
}
