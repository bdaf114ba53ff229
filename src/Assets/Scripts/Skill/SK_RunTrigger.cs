/*
 * Runs the action list, if one is set, whenever any unit enters, without target filtering.
 */
using UnityEngine;

public class SK_RunTrigger : Skill {
    [Info(Name = "动作")]
    public ActionDataArray ada;

    public override void OnEnter_Unit(Unit targetUnit) {
        base.OnEnter_Unit(targetUnit);

        if (ada != null) {
            ada.Run();
        }
    }
}
