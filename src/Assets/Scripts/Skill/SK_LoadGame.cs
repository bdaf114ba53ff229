/*
 * Acts as a level entrance. OnPointing stores the unit it points at as leadLevel. OnStart looks up
 * clearance data for gameFileName when archive data exists. The prompt adds the star count if data
 * was found. Interacting loads the named game scene, but only when the name is not null or empty.
 */
using UnityEngine;

/// <summary>
/// 加载游戏：世界中的关卡入口，玩家交互时进入指定的游戏
/// </summary>
[SkillInfo(Name = "加载游戏")]
public class SK_LoadGame : InteractiveSkill, IPointing
{
    [Info(Name = "游戏文件名")]
    public string gameFileName;

    [Info(Name = "前置关卡")]
    public Unit leadLevel;

    //该游戏的通关数据
    public GameArchiveData.ClearanceData cd;

    public void OnPointing(Unit target)
    {
        leadLevel = target;
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (GameData.GetInstance().Gad != null)
        {
            cd = GameData.GetInstance().Gad.GetClearanceData(gameFileName);
        }
    }

    public override string GetPromptText()
    {
        if (cd != null)
        {
            return "进入游戏 <color=yellow>[★" + cd.star + "]</color>";
        }
        return "进入游戏";
    }

    public override void OnInteraction(Unit target)
    {
        base.OnInteraction(target);
        if (!string.IsNullOrEmpty(gameFileName))
        {
            Scene.LoadGameScene(gameFileName);
        }
    }
}
