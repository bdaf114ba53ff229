/*
 * Moves the skill's unit to the save point after the triggering player's current one. If the unit
 * has an SK_Interaction, that skill leaves the old save point unit, enters the new one and starts
 * key input. A missing player, spawn point skill or next save point fails the run and shows a
 * message, while a missing trigger unit fails it without a message.
 */
using UnityEngine;

public class SK_SkipSavepoint : Skill {

    public override void OnRun()
    {
        base.OnRun();
        // The shared run flag is reset first, so an earlier failure does not carry over.
        isRunSuccess = true;
        if (Unit.triggerUnit == null) {
            isRunSuccess = false;
            return;
        }
        Player player = Unit.triggerUnit.GetPlayer();
        if (player != null) {
            SK_SaveSpawnPoint ssps = player.GetSpawnPointSkill();
            if (ssps != null && ssps.nextSaveSpawnPointSkill != null) {
                unit.SetPos(ssps.nextSaveSpawnPointSkill.unit.GetPos());
                SK_Interaction i = (SK_Interaction)unit.GetSkill(typeof(SK_Interaction));
                if (i) {
                    i.OnExit_Unit(ssps.unit);
                    i.OnEnter_Unit(ssps.nextSaveSpawnPointSkill.unit);
                    i.KeyInputStart();
                }
            }
            else {
                isRunSuccess = false;
            }
        }
        else {
            isRunSuccess = false;
        }
        if (!isRunSuccess) {
            UI_InfoPanel.ClearAndAddInfo("目前无法跳转到下一个存档点！", -1);
        }
    }
}
