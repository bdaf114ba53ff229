/*
 * Lets the player play a chain of games named in a comma-separated list. The next game is the
 * first one in list order that has no clearance data. The prompt shows progress. Interacting loads
 * the next game's scene, or shows a completion message once all games are cleared.
 */
using System.Collections.Generic;

/// <summary>
/// 技能_自定义闯关：世界中的闯关入口，由几个游戏组成，玩家交互时按顺序进入还没有通关的游戏
/// </summary>
[SkillInfo(Name = "自定义闯关")]
public class SK_CustomPassing : InteractiveSkill
{
    [Info(Name = "闯关名字")]
    public string passingName = "自定义闯关";

    [Info(Name = "游戏文件名", Explain = "闯关的游戏，按顺序用逗号隔开")]
    public string gameFileNames;

    private List<string> GetGameFileNames()
    {
        List<string> list = new List<string>();
        if (!string.IsNullOrEmpty(gameFileNames))
        {
            foreach (string name in gameFileNames.Split(','))
            {
                // Example: "a, b,,c " gives [a, b, c]; blank entries are dropped and names are
                // trimmed.
                if (name.Trim().Length > 0)
                {
                    list.Add(name.Trim());
                }
            }
        }
        return list;
    }

    //第一个还没有通关的游戏
    private string GetNextGameFileName()
    {
        List<string> list = GetGameFileNames();
        for (int i = 0; i < list.Count; i++)
        {
            // With no clearance record at all (Gad null), the first listed game counts as not
            // cleared.
            if (GameData.GetInstance().Gad == null || GameData.GetInstance().Gad.GetClearanceData(list[i]) == null)
            {
                return list[i];
            }
        }
        return null;
    }

    public override string GetPromptText()
    {
        List<string> list = GetGameFileNames();
        int count = list.Count;
        string next = GetNextGameFileName();
        if (next != null)
        {
            // The count is the index of the first game not yet cleared. Example: [a, b, c] with
            // only a cleared gives "[1/3]". With only b cleared, it gives "[0/3]". When all are
            // cleared, it gives the total.
            count = list.IndexOf(next);
        }
        return passingName + " <color=yellow>[" + count + "/" + list.Count + "]</color>";
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);
        string next = GetNextGameFileName();
        if (next != null)
        {
            Scene.LoadGameScene(next);
        }
        else if (GetGameFileNames().Count > 0)
        {
            UI_InfoPanel.AddInfo("<color=green>已完成全部闯关！</color>", -1);
        }
    }
}
