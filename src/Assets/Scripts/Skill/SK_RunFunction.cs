/*
 * Runs the function list each time any unit enters, with no target type filter.
 */
using UnityEngine;

public class SK_RunFunction : Skill {
    public FunctionDataArray action;
    public FunctionData function;

    /// <summary>
    /// Empty override, so base OnInit is not called.
    /// </summary>
    protected override void OnInit() {
        
    }

    public override void OnEnter_Unit(Unit unit) {
        base.OnEnter_Unit(unit);

        action.Run();
    }
}
