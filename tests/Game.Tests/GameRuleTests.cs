/*
 * Checks game rules by driving a running game one frame at a time through StandIn and reading the
 * resulting state. The rules covered are the win and loss panels, dialog box text, saved key
 * bindings and the menu axis, a flashing brick, jump-region gravity and timing. Each test builds
 * its world through GameTest: either StartGame, which builds a one-level game in code, or
 * StartFromHall, which starts the editor-made trial game with a save slot. The test then presses
 * keys, runs frames and asserts on static game state, UI text or physics components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 胜利和失败面板，以及对话框参数、按键保存、菜单轴、闪烁、跳跃区域重力、计时的规则
/// </summary>
public class GameRuleTests : GameTest
{
    [Fact]
    public void WinActionShowsTheWinPanel()
    {
        StartGame();
        FunctionManager.Game_Win();
        // Two frames give the win panel time to appear before its text is read.
        StandIn.RunFrames(2);
        Assert.True(Game.isWin);
        Assert.Contains("最终评分：S", Texts<UI_WinInfoFrame>());
    }

    [Fact]
    public void LosingShowsTheOverPanelWhoseButtonsRestartContinueAndReturn()
    {
        //死到第三次（存档点在尖刺前，复活后再走进尖刺）
        CharacterUnit player = StartFromHall();
        // The save point at x = 4.48 lies before the spikes at x = 6.4, so each run to the right
        // ends in death. The trial game allows three deaths, so only the third one opens the loss
        // panel. After the first two, R restarts from the save point.
        for (int i = 0; i < 3; i++)
        {
            HoldUntil(KeyCode.D, () => player.IsDeath());
            if (i < 2) { StandIn.TapKey(KeyCode.R); StandIn.RunFrames(3); }
        }
        Assert.True(UI_Over.isOver);
        Assert.Equal("游戏失败", Object.FindObjectOfType<UI_Over>().labelText.text);
        // The loss panel pauses the game, so timeScale must read zero.
        Assert.Equal(0, Time.timeScale);

        //重新开始：清除存档
        Program.Run("click Canvas/UI_Over/reButton");
        StandIn.RunFrames(60);
        player = (CharacterUnit)Unit.GetPlayerUnit();
        Assert.False(UI_Over.isOver);
        Assert.Equal(0, Resource("Death"));
        // Restarting clears the save, so the death count is back to zero and the player is at the
        // origin. The precision argument of 1 compares after rounding to one decimal place.
        Assert.Equal(0, player.GetPos().x, 1);

        //触发器动作"失败"后从存档点继续：金币还在
        HoldUntil(KeyCode.D, () => player.GetPos().x > 4.6f);
        // Walking past x = 4.6 collects both coins (x = 1.28 and 1.92) and reaches the save point.
        // Game.Over then plays the role of the trigger action "失败" (fail) without a death.
        Game.Over();
        StandIn.RunFrames(2);
        Program.Run("click Canvas/UI_Over/continueButton");
        StandIn.RunFrames(60);
        Assert.Null(Object.FindObjectOfType<UI_Over>());
        Assert.Equal(2, Resource("Gold"));
        // Continuing reloads from the save point, so the two coins are kept and the player stands
        // at the save point's x, 4.48.
        Assert.Equal(4.48f, Unit.GetPlayerUnit().GetPos().x, 1);

        Game.Over();
        StandIn.RunFrames(2);
        Program.Run("click Canvas/UI_Over/returnButton");
        StandIn.RunFrames(5);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DialogActionsPutTheNameAndTheTextInTheirPlaces()
    {
        StartGame();
        FunctionManager.Game_DialogBox(null, "向导", "你好");
        // The dialog action wraps the speaker's name in bold tags and keeps the content in a
        // separate text.
        Assert.Equal("<b>向导</b>", UI_DialogBox.TGetTextName());
        Assert.Equal("你好", UI_DialogBox.TGetTextContent());
        GameFunction.CreateDialogBox(null, "村长", "再见");
        // CreateDialogBox writes name and content into a single text, joined by " : ".
        Assert.Equal("<b>村长</b> : 再见", UI_DialogBox.Instance.text.text);
    }

    [Fact]
    public void TwoKeysInOneSlotSurviveARestartAndReleasingThemStopsTheMenuAxis()
    {
        string path = Start();
        new Key(new[] { new KeyCodeArray(KeyCode.W, KeyCode.UpArrow), new KeyCodeArray(KeyCode.S), new KeyCodeArray(KeyCode.A) }) { Name = "测试" }.Save();
        PlayerPrefs.Save();
        // Re-initialising on the same folder acts as a restart, so the loaded key slots must come
        // from the saved preferences. A slot holding two keys reads back as both names joined by
        // "&".
        StandIn.Init(path);
        Assert.Equal(new[] { "W&UpArrow", "S", "A" }, Key.Load("测试").kcaArray.Select(k => k.KeyCodeArrayToString()));

        //"下"槽里两个键：先按 S 再按下箭头，先松 S 再松下箭头，菜单轴回到零
        PlayerInput pi = PlayerInput.Create(0);
        pi.K.kcaArray[(int)ControlKey.Down] = new KeyCodeArray(KeyCode.S, KeyCode.DownArrow);
        Vector2 axis = Vector2.zero;
        pi.E_InputAxis_IC += v => axis = v;
        // Each tuple is one frame: press or release the key, or with KeyCode.None just run the
        // frame. The two trailing empty frames let the axis settle after the last release before
        // it is checked.
        foreach (var (key, down) in new[] { (KeyCode.S, true), (KeyCode.DownArrow, true), (KeyCode.S, false), (KeyCode.DownArrow, false), (KeyCode.None, false), (KeyCode.None, false) })
        {
            if (key != KeyCode.None) { if (down) StandIn.PressKey(key); else StandIn.ReleaseKey(key); }
            StandIn.RunFrame();
            pi.Update();
        }
        Assert.Equal(Vector2.zero, axis);
    }

    [Fact]
    public void FlashingBrickIsShownForTheDisplayTimeAndHiddenForTheHideTime()
    {
        // The brick sits at (3, 2), above the floor row. Its collider being enabled is taken as
        // "shown".
        StartGame(("Brick_Flash", 3, 2));
        SK_Flash flash = GetSkill<SK_Flash>("Brick_Flash");
        flash.displayTime = 1;
        flash.hideTime = 0.2f;
        flash.fadeTime = 0;
        //每一帧碰撞器的开关，数出完整的显示段和隐藏段的帧数
        var runs = new List<(bool shown, int frames)>();
        // Consecutive frames with the same collider state are merged into runs; for example,
        // shown, shown, hidden becomes (true, 2), (false, 1).
        for (int i = 0; i < 200; i++)
        {
            StandIn.RunFrame();
            bool shown = flash.unit.uc.c2d.enabled;
            if (runs.Count > 0 && runs[runs.Count - 1].shown == shown) runs[runs.Count - 1] = (shown, runs[runs.Count - 1].frames + 1);
            else runs.Add((shown, 1));
        }
        // The first and last runs may be cut off by the 200-frame window, so only the runs between
        // them are checked.
        var whole = runs.Skip(1).Take(runs.Count - 2).ToList();
        // The expected counts of 50 frames for 1 second and 10 frames for 0.2 seconds match 0.02
        // seconds per frame. One frame of slack is allowed either way.
        Assert.Contains(whole, r => r.shown && System.Math.Abs(r.frames - 50) <= 1);
        Assert.Contains(whole, r => !r.shown && System.Math.Abs(r.frames - 10) <= 1);
    }

    [Fact]
    public void LeavingAGravityOnlyJumpRegionRestoresTheGravity()
    {
        CharacterUnit player = StartGame(("JumpRegion", 1.28f, 0.64f));
        GetSkill<SK_JumpRegion>("JumpRegion").gravityScale = 0.5f;
        // Sixty frames let the player land before the normal gravity scale is recorded.
        StandIn.RunFrames(60);
        float gravity = player.r2d.gravityScale;

        // Walking right into the region at x = 1.28 must switch gravity to the region's 0.5.
        HoldUntil(KeyCode.D, () => player.r2d.gravityScale == 0.5f, 100);
        Assert.Equal(0.5f, player.r2d.gravityScale);
        HoldUntil(KeyCode.D, () => player.GetPos().x > 2.5f, 200);
        // Once the player is past x = 2.5, outside the region, the recorded gravity must be back.
        Assert.Equal(gravity, player.r2d.gravityScale);
    }

    [Fact]
    public void StopTimingIsReportedByTimingIsStop()
    {
        StartGame();
        Game.StopTiming();
        Assert.True(Game.TimingIsStop());
        Game.StartTiming();
        Assert.False(Game.TimingIsStop());
    }
}
