/*
 * Exposes two system actions to triggers: creating every player's character through the Game
 * singleton, and opening a URL with Application.OpenURL.
 */
using System;
using UnityEngine;

[FunctionClassInfo(Name = "系统函数", Index = 100)]
public class SystemFunction : FunctionRoot_Action
{
    [FunctionInfo(Name = "为所有玩家创建角色", Explain = "这是一个系统函数，请不要多次调用！")]
    public static void CreatePlayerUnit()
    {
        Game.GetInstance().CreatePlayerUnit();
    }

    [FunctionInfo(Name = "打开网站", Text = "打开·网站", Explain = "请不要干坏事哦！")]
    public static void OpenUrl(string url = "https://www.xxxxxx.com/")
    {
        Application.OpenURL(url);
    }
}
