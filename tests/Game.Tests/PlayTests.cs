/*
 * Plays the editor-made test games through StartFromHall, driving the player with StandIn key taps
 * and held keys, then reading positions, resources and UI text. Win is shared by the win-panel and
 * upload tests: it walks to x 5.5, places the player at the exit and holds right until Game.isWin.
 * Other tests check the pause menu's timeScale, a second local player, saving on return to the
 * menu and continuing from the save point, and replaying the recorded actions as a ghost.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 玩游戏：从主菜单的游戏大厅用存档槽开始编辑器做的小游戏，移动、跳跃、金币、对话框、浮动文字、暂停菜单、胜利面板和下一关、保存后继续、录像回放
/// </summary>
public class PlayTests : GameTest
{
    [Fact]
    public void StartWithSaveSlotThenWalkJumpCollectGoldReadDialogAndSignAndUseAnItem()
    {
        CharacterUnit player = StartFromHall();
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("<b>向导</b> : 欢迎来到试玩关卡", UI_DialogBox.Instance.text.text);
        // O closes the opening dialog; two frames let it close before the check.
        StandIn.TapKey(KeyCode.O);
        StandIn.RunFrames(2);
        Assert.False(UI_DialogBox.IsOpen());

        //走过两枚金币到指示牌：HUD 显示金币，指示牌上出现浮动文字
        HoldUntil(KeyCode.D, () => player.GetPos().x > 3.0f);
        Assert.Equal(2, Resource("Gold"));
        Assert.Contains("2 / 2", Texts<UI_GameResourceFrame>());
        Assert.Contains("上面什么也没写！", Texts<UI_FloatingText>());

        float y = player.GetPos().y;
        StandIn.TapKey(KeyCode.J);
        StandIn.RunFrames(10);
        // Within 10 frames of the J tap, the player must be more than 0.3 above its height before
        // the jump.
        Assert.True(player.GetPos().y > y + 0.3f);

        //物品：I 打开物品面板，N 使用手枪
        StandIn.RunFrames(60);
        StandIn.TapKey(KeyCode.I);
        StandIn.RunFrames(2);
        Assert.NotNull(Object.FindObjectOfType<UI_ItemPanel>());
        StandIn.TapKey(KeyCode.I);
        StandIn.TapKey(KeyCode.N);
        StandIn.RunFrames(3);
        Assert.Equal("<b>手枪</b> : 砰！", UI_DialogBox.Instance.text.text);
    }

    [Fact]
    public void EscOpensThePauseMenuAndClosesIt()
    {
        StartFromHall();
        StandIn.TapKey(KeyCode.Escape);
        StandIn.RunFrames(2);
        Assert.True(UI_Menu.Instance.gameObject.activeSelf);
        // Pausing sets timeScale to 0; closing the menu below must set it back to 1.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("返回到主菜单", UI_Menu.Instance.returnButton.GetComponentInChildren<UnityEngine.UI.Text>().text);

        //菜单里打开设置，Esc 只关闭设置
        Program.Run("call Canvas/UI_Menu Set");
        StandIn.TapKey(KeyCode.Escape);
        StandIn.RunFrames(2);
        Assert.Null(Object.FindObjectOfType<UI_SetMenu>());
        Assert.True(UI_Menu.Instance.gameObject.activeSelf);

        StandIn.TapKey(KeyCode.Escape);
        StandIn.RunFrames(2);
        Assert.False(UI_Menu.Instance.gameObject.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void F2AddsASecondPlayerWithAFloatingNameAndF2AgainTakesItAway()
    {
        StartFromHall();
        StandIn.TapKey(KeyCode.F2);
        StandIn.RunFrames(5);
        Assert.Contains("玩家2", Texts<UI_FloatingText>());

        StandIn.TapKey(KeyCode.F2);
        // The name must be gone 30 frames after the second F2.
        StandIn.RunFrames(30);
        Assert.DoesNotContain("玩家2", Texts<UI_FloatingText>());
    }

    [Fact]
    public void ReachingTheExitShowsTheWinPanelAndNextLevelLoadsTheNextGame()
    {
        CharacterUnit player = StartFromHall();
        Win(player);

        UI_WinPanel wp = Object.FindObjectOfType<UI_WinPanel>();
        string[] lines = wp.grid.GetComponentsInChildren<UI_WinInfoFrame>().Select(f => f.GetComponentInChildren<UnityEngine.UI.Text>().text).ToArray();
        // With both coins and no deaths the panel lists exactly these rows, ending with an S
        // rating, and the game stays paused.
        Assert.Equal(new[] { "金币：2 / 2", "死亡次数：0 / 1", "一命通关", "最终评分：S" }, lines);
        Assert.Equal(0, Time.timeScale);

        Program.Run("click Canvas/UI_WinPanel/nextButton");
        StandIn.RunFrames(60);
        Assert.Equal("试玩2", GameData.GetInstance().gid.name);
        Assert.NotNull(Unit.GetPlayerUnit());
        // The next level starts with a player unit and isWin cleared.
        Assert.False(Game.isWin);
    }

    [Fact]
    public void ReturningToTheMenuSavesAndTheSlotContinuesFromTheSavePoint()
    {
        CharacterUnit player = StartFromHall();
        // Stopping past x 4.6 puts the player beyond the save point; the continued run resumes
        // near x 4.48, not at the start.
        HoldUntil(KeyCode.D, () => player.GetPos().x > 4.6f);
        StandIn.TapKey(KeyCode.Escape);
        StandIn.RunFrames(2);
        Program.Run("call Canvas/UI_Menu ReturnMainMenu");
        StandIn.RunFrames(5);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Program.Run("call Canvas/UI_MainMenu/gh StartGame");
        StandIn.RunFrames(2);
        // The slot label is no longer the empty-slot text, so returning to the menu saved into it.
        Assert.NotEqual("空存档[0]", Object.FindObjectOfType<UI_SelectBox>().GetText());
        Program.Run("click Canvas/UI_SelectBoxPanel/grid/UI_SelectBox");
        StandIn.RunFrames(60);
        player = (CharacterUnit)Unit.GetPlayerUnit();
        Assert.Equal(2, Resource("Gold"));
        // Compared to one decimal place.
        Assert.Equal(4.48f, player.GetPos().x, 1);
    }

    //走到出口
    static void Win(CharacterUnit player)
    {
        HoldUntil(KeyCode.D, () => player.GetPos().x > 5.5f);
        // Clears leftover force so the player arrives at the exit without carrying motion.
        player.SetPosAndClearForce(new Vector2(7.5f, 0.6f));
        HoldUntil(KeyCode.D, () => Game.isWin);
    }

    [Fact]
    public void LoggedInWinUploadsTheClearanceAndTheRankingIsAskedFromTheServer()
    {
        //主菜单的账号面板登录（新的临时账号），然后开始游戏、通关
        var log = StartServer();
        Win(StartFromHall(Login));
        // Waits for the clearance upload to finish before asking for the ranking.
        Assert.True(RunUntil(() => Game.CacheGameArchiveData.CD.isUpDataToServerEnd));
        JsonTI answer = null;
        RankingList.GetRankingList(GameData.GetInstance().gid, j => answer = j);
        Assert.True(RunUntil(() => answer != null));
        // A reply arrives but carries no rl; the request log shows the <SGI_C> upload reached the
        // server.
        Assert.Null(answer.rl);
        Assert.Contains("<SGI_C>", Requests(log));
    }

    [Fact]
    public void TheRecordedRunPlaysBackAsAGhost()
    {
        CharacterUnit player = StartFromHall();
        HoldUntil(KeyCode.D, () => player.GetPos().x > 2.5f);
        // Walking past x 2.5 has recorded actions under this game's id.
        UnitRECAction[] uras = UnitRECManager.Get(GameData.GetInstance().gid.id).GetURAS();
        Assert.NotEmpty(uras);

        // One ghost, started from index 0; its name 幽灵 appears as floating text after a frame.
        UnitPlaybackManager upm = UnitPlaybackManager.Create(new[] { new UnitRECInfo() { uras = uras, playerName = "幽灵" } }, 0);
        UnitPlayback ghost = upm.GetCurrentUnitPlayback();
        float x = ghost.transform.position.x;
        StandIn.RunFrame();
        Assert.Contains("幽灵", Texts<UI_FloatingText>());
        StandIn.RunFrames(150);
        // After 150 frames the ghost has moved more than 2 to the right, replaying the walk.
        Assert.True(ghost.transform.position.x > x + 2);
    }
}
