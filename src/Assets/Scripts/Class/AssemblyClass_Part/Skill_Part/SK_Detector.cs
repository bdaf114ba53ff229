/*
 * Reveals the current level's false units. OnRun first collects every unit's SK_FalseUnit skill
 * into falseUnitList, then plays a filter panel that fades from transparent to opaque white. When
 * that panel finishes, OnFilterEnd makes each collected false unit show permanently and posts an
 * info message. When none are found, the shared run flag is set to false.
 */
using UnityEngine;
using static Data;
using System.Collections.Generic;

public class SK_Detector : Skill
{
    private List<SK_FalseUnit> falseUnitList = new List<SK_FalseUnit>();
    public override void OnRun()
    {
        Check();
        UI_FilterPanel fp = UI_FilterPanel.Create(1, new D_Void(OnFilterEnd));
        fp.SetStartColor(new Color(1, 1, 1, 0));
        fp.SetEndColor(new Color(1, 1, 1, 1));
    }
    private void Check()
    {
        Level l = LevelManager.CurrentLevel;
        Unit[] us = l.GetAllUnit();
        // Clearing first means a repeated run rebuilds the list instead of appending the same
        // skills again.
        falseUnitList.Clear();
        for (int i = 0; i < us.Length; i++) {
            SK_FalseUnit fu = (SK_FalseUnit)us[i].GetSkill(typeof(SK_FalseUnit));
            if (fu) {
                falseUnitList.Add(fu);
            }
        }
        if (falseUnitList.Count <= 0) {
            Skill.isRunSuccess = false;
        }
    }

    private void OnFilterEnd()
    {
        for (int i = 0; i < falseUnitList.Count; i++) {
            falseUnitList[i].permanentDisplay = true;
            falseUnitList[i].Show();
        }
        if (falseUnitList.Count > 0) {
            UI_InfoPanel.ClearAndAddInfo("<color=yellow>已显示当前关卡中的虚假单位！</color>", -1);
        }
        else {
            UI_InfoPanel.ClearAndAddInfo("当前关卡并没有虚假单位！", -1);
        }
    }
}
