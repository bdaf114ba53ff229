/*
 * Runs an action list when a unit of targetType enters, at most maxRunNumber times; a negative
 * maxRunNumber removes the limit.
 */
using UnityEngine;

[SkillInfo(Name = "运行动作")]
public class SK_RunAction : Skill {
    [Info(Name = "动作")]
    public ActionDataArray action;

    [Info(Name = "最大运行次数")]
    public int maxRunNumber = 1;

    [Info(Name = "触发目标类型")]
    public string targetType = "Player";

    private int currentRunNumber;

    /// <summary>
    /// Empty override, so base OnInit is not run for this skill.
    /// </summary>
    protected override void OnInit() {
        
    }

    public override void OnEnter_Unit(Unit unit) {
        base.OnEnter_Unit(unit);

        if (!TargetDetection(unit, targetType)) {
            return;
        }

        // Example: with maxRunNumber 1, the first entry runs the actions and later entries return
        // here.
        if (currentRunNumber >= maxRunNumber && maxRunNumber >= 0) {
            return;
        }

        currentRunNumber++;

        // These static slots stay set after the actions run.
        Unit.triggerUnit = unit;
        Unit.thisUnit = this.unit;

        if(action != null){
            action.Run();
        }

        IsReLoadSkill = true;
    }
}
