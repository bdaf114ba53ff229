using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 玩游戏：从主菜单的游戏大厅用存档槽开始编辑器做的小游戏，移动、跳跃、金币、对话框、浮动文字、暂停菜单、胜利面板和下一关、保存后继续、录像回放
/// </summary>
public class PlayTests : System.IDisposable
{
    //别的测试留下的静态状态：测试里的游戏没有退出，它的触发器还注册在游戏事件上
    internal static void Clean()
    {
        GameData.SetInstance(null);
        PlayerManager.gamePlayerInfoArray = null;
        PlayerInfoManager.instance = null;
        GameEditor.useLevelId = null;
        Game.InitGameArchiveData = null;
        UI_Over.isOver = false;
        User.Clear();
        typeof(UI_GameHall).GetField("lastSelectGameInfo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        ((System.Collections.IList)typeof(UI_NodeManager).GetField("nodeManagerList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
        XInput.OpenControlInput();
        foreach (var f in typeof(Game).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
            if (typeof(System.Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
    }

    public void Dispose()
    {
        Clean();
    }

    //编辑器做的试玩游戏（我的游戏/AG_试玩）：地面、起点、两枚金币、指示牌、存档点、尖刺、出口，
    //游戏开始时（新游戏的默认触发器）为玩家创建角色并弹出对话框；用存档槽，死三次失败，角色带一把手枪，下一关是 AG_试玩2，游戏中可以添加玩家
    internal static void MakeGames()
    {
        typeof(Scene).GetField("sceneName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "GameEditor_");
        GameData.SetInstance_ED(null);
        StandIn.BuildObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        GameEditor ge = GameEditor.GetInstance();
        StandIn.RunFrames(2);
        TriggerData dialog = new TriggerData();
        dialog.eventData.Set(new FunctionData() { declaringType = "Game", name = "E_GameStart", type = "E" });
        FunctionData fd = new FunctionData(FunctionManager.GetFunctionInfo("A", "UI_DialogBox", "Create"));
        fd.type = "A";
        fd.varDataArray[1].Set("向导");
        fd.varDataArray[2].Set("欢迎来到试玩关卡");
        dialog.actionData.Set(fd);
        foreach (string name in new[] { "试玩2", "试玩" })
        {
            ge.CreateGame();
            StandIn.RunFrames(2);
            GameData gd = GameData.GetInstance();
            gd.gid.name = name;
            Level l = LevelManager.GetInitLevel();
            for (int i = -4; i <= 15; i++) PlaceUnitManager.CreatePlaceUnit("Wall1", new Vector3(i * 0.64f, 0, 0), l);
            PlaceUnitManager.CreatePlaceUnit("Origin", new Vector3(0, 0.64f, 0), l);
            PlaceUnitManager.CreatePlaceUnit("SignExit", new Vector3(8.96f, 0.64f, 0), l);
            if (name == "试玩")
            {
                foreach (var u in new[] { ("Gold", 1.28f), ("Gold", 1.92f), ("Sign", 3.2f), ("SaveSpawnPoint", 4.48f), ("Spikes", 6.4f) })
                    PlaceUnitManager.CreatePlaceUnit(u.Item1, new Vector3(u.Item2, 0.64f, 0), l);
                gd.tda.Add(dialog);
                gd.Gatd.useGameArchive = true;
                gd.Gatd.maxDeath = 3;
                gd.Gatd.baseDeath = 1;
                gd.Gatd.nextGame = "AG_试玩2";
                gd.Gatd.canAddPlayersInTheGame = true;
                //角色 Kid 带着物品"手枪"，使用时弹出对话框
                gd.Gatd.playerRole = "Player_Kid";
                ItemData pistol = new ItemData() { id = "Pistol", name = "手枪", useAction = new ActionDataArray() };
                FunctionData shot = new FunctionData(FunctionManager.GetFunctionInfo("A", "UI_DialogBox", "Create"));
                shot.type = "A";
                shot.varDataArray[1].Set("手枪");
                shot.varDataArray[2].Set("砰！");
                pistol.useAction.Set(shot);
                gd.ida.Add(pistol);
            }
            StandIn.RunFrame();
            GameEditor.SaveGame("AG_" + name, Data.GameFilePath + "/我的游戏");
        }
    }

    //像启动程序一样载入主菜单，在游戏大厅选中试玩游戏，开始并选第一个存档槽
    internal static CharacterUnit StartFromHall(System.Func<bool> beforeStart = null)
    {
        string path = GameTest.Start();
        MakeGames();
        Clean();
        Program.Start(path);
        if (beforeStart != null) Assert.True(beforeStart());
        UI_GameHall gh = Object.FindObjectOfType<UI_MainMenu>().gh;
        gh.SelectGameFileEnd(GameInfo.Create(Data.GameFilePath + "/我的游戏/AG_试玩"));
        return StartWithFirstSlot();
    }

    //开始游戏，在存档槽面板上选第一个槽
    static CharacterUnit StartWithFirstSlot()
    {
        Program.Run("call Canvas/UI_MainMenu/gh StartGame");
        StandIn.RunFrames(2);
        Program.Run("click Canvas/UI_SelectBoxPanel/grid/UI_SelectBox");
        StandIn.RunFrames(60);
        return (CharacterUnit)Unit.GetPlayerUnit();
    }

    internal static float Resource(string name)
    {
        return GameResourceManager.GetResourceData(name).value;
    }

    //某类界面上的文字
    internal static string[] Texts<T>() where T : Component
    {
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().Select(c => c.GetComponentInChildren<UnityEngine.UI.Text>().text).ToArray();
    }

    //按住右键直到条件成立
    internal static void WalkUntil(System.Func<bool> done, int maxFrames = 300)
    {
        UnitTests.HoldUntil(KeyCode.D, done, maxFrames);
    }

    [Fact]
    public void StartWithSaveSlotThenWalkJumpCollectGoldReadDialogAndSignAndUseAnItem()
    {
        CharacterUnit player = StartFromHall();
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("<b>向导</b> : 欢迎来到试玩关卡", UI_DialogBox.Instance.text.text);
        StandIn.TapKey(KeyCode.O);
        StandIn.RunFrames(2);
        Assert.False(UI_DialogBox.IsOpen());

        //走过两枚金币到指示牌：HUD 显示金币，指示牌上出现浮动文字
        WalkUntil(() => player.GetPos().x > 3.0f);
        Assert.Equal(2, Resource("Gold"));
        Assert.Contains("2 / 2", Texts<UI_GameResourceFrame>());
        Assert.Contains("上面什么也没写！", Texts<UI_FloatingText>());

        float y = player.GetPos().y;
        StandIn.TapKey(KeyCode.J);
        StandIn.RunFrames(10);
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
        Assert.Equal(new[] { "金币：2 / 2", "死亡次数：0 / 1", "一命通关", "最终评分：S" }, lines);
        Assert.Equal(0, Time.timeScale);

        Program.Run("click Canvas/UI_WinPanel/nextButton");
        StandIn.RunFrames(60);
        Assert.Equal("试玩2", GameData.GetInstance().gid.name);
        Assert.NotNull(Unit.GetPlayerUnit());
        Assert.False(Game.isWin);
    }

    [Fact]
    public void ReturningToTheMenuSavesAndTheSlotContinuesFromTheSavePoint()
    {
        CharacterUnit player = StartFromHall();
        WalkUntil(() => player.GetPos().x > 4.6f);
        StandIn.TapKey(KeyCode.Escape);
        StandIn.RunFrames(2);
        Program.Run("call Canvas/UI_Menu ReturnMainMenu");
        StandIn.RunFrames(5);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Program.Run("call Canvas/UI_MainMenu/gh StartGame");
        StandIn.RunFrames(2);
        Assert.NotEqual("空存档[0]", Object.FindObjectOfType<UI_SelectBox>().GetText());
        Program.Run("click Canvas/UI_SelectBoxPanel/grid/UI_SelectBox");
        StandIn.RunFrames(60);
        player = (CharacterUnit)Unit.GetPlayerUnit();
        Assert.Equal(2, Resource("Gold"));
        Assert.Equal(4.48f, player.GetPos().x, 1);
    }

    //走到出口
    static void Win(CharacterUnit player)
    {
        WalkUntil(() => player.GetPos().x > 5.5f);
        player.SetPosAndClearForce(new Vector2(7.5f, 0.6f));
        WalkUntil(() => Game.isWin);
    }

    [Fact]
    public void LoggedInWinUploadsTheClearanceAndTheRankingIsAskedFromTheServer()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var psi = new System.Diagnostics.ProcessStartInfo("dotnet", "run --project \"" + System.IO.Path.Combine(Root(), "stubs/GameServer") + "\" -- " + port) { RedirectStandardOutput = true };
        var log = new System.Collections.Generic.List<string>();
        using (var server = System.Diagnostics.Process.Start(psi))
        {
            server.OutputDataReceived += (o, e) => { if (e.Data != null) lock (log) log.Add(e.Data); };
            server.BeginOutputReadLine();
            try
            {
                Assert.True(RunUntil(() => { lock (log) return log.Count > 0; }, 180));
                //主菜单的账号面板登录（新的临时账号），然后开始游戏、通关
                CharacterUnit player = StartFromHall(() =>
                {
                    ClientControl.serverInfo = new ServerInfo() { ip = "127.0.0.1", port = port };
                    User.Clear();
                    if (RunUntil(() => User.GetUserInfo() != null, 2)) return true;
                    Program.Run("click Canvas/UI_UserPanel/userButton");
                    return RunUntil(() => User.GetUserInfo() != null, 10);
                });
                Win(player);
                Assert.True(RunUntil(() => Game.CacheGameArchiveData.CD.isUpDataToServerEnd, 10));
                JsonTI answer = null;
                RankingList.GetRankingList(GameData.GetInstance().gid, j => answer = j);
                Assert.True(RunUntil(() => answer != null, 10));
                Assert.Null(answer.rl);
                lock (log) Assert.Contains(log, l => l.Contains("<SGI_C> -> {\"type\":\"<SGI_C>\",\"content\":\"Y\"}"));
            }
            finally
            {
                ClientControl.Close(false);
                ClientControl.serverInfo = null;
                server.Kill(true);
            }
        }
    }

    static string Root([System.Runtime.CompilerServices.CallerFilePath] string file = "")
    {
        return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file), "..", ".."));
    }

    //运行帧直到条件成立（服务器的回复在别的线程到达）
    static bool RunUntil(System.Func<bool> done, int seconds)
    {
        var end = System.DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            if (System.DateTime.Now > end) return false;
            StandIn.RunFrame();
            System.Threading.Thread.Sleep(5);
        }
        return true;
    }

    [Fact]
    public void TheRecordedRunPlaysBackAsAGhost()
    {
        CharacterUnit player = StartFromHall();
        WalkUntil(() => player.GetPos().x > 2.5f);
        UnitRECAction[] uras = UnitRECManager.Get(GameData.GetInstance().gid.id).GetURAS();
        Assert.NotEmpty(uras);

        UnitPlaybackManager upm = UnitPlaybackManager.Create(new[] { new UnitRECInfo() { uras = uras, playerName = "幽灵" } }, 0);
        UnitPlayback ghost = upm.GetCurrentUnitPlayback();
        float x = ghost.transform.position.x;
        StandIn.RunFrame();
        Assert.Contains("幽灵", Texts<UI_FloatingText>());
        StandIn.RunFrames(150);
        Assert.True(ghost.transform.position.x > x + 2);
    }
}
