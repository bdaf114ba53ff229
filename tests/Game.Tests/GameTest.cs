/*
 * Provides the shared setup and teardown for the game tests. Each helper starts the program on a
 * fresh temporary data folder and reaches the main menu, the editor or a game the way a user
 * would, using Program commands and StandIn frames. The static folder and process lists collect
 * everything a test creates. Dispose, run after each test, kills those processes, closes the
 * client connection, resets leftover static game state through Clean and deletes the folders.
 * Network tests launch a server project with dotnet run, read its output on another thread and
 * wait on it. Parallel test runs are disabled because all of this state is static.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 每个测试的开始：一个新的数据目录和一个新的世界，像启动程序那样进入主菜单、编辑器和游戏；测试结束时关掉它启动的程序，删除它的数据目录
/// </summary>
public class GameTest : IDisposable
{
    /// <summary>
    /// Data folders and started processes are static because the helpers are static; Dispose
    /// empties both lists after each test.
    /// </summary>
    static readonly List<string> folders = new List<string>();
    static readonly List<Process> processes = new List<Process>();

    public static string Start()
    {
        // This only initialises on the folder; unlike Program.Start it does not bring up the main
        // menu.
        string path = NewFolder();
        StandIn.Init(path);
        return path;
    }

    public static string NewFolder()
    {
        // The GUID's "N" format is 32 hex digits with no dashes, so each test gets its own folder
        // under the temp directory.
        string path = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        folders.Add(path);
        return path;
    }

    //像启动程序一样：从主菜单进入编辑器场景
    public static UI_GameEditor OpenEditor(Func<bool> atMenu = null)
    {
        Program.Start(NewFolder());
        // atMenu is checked while the main menu is still up, before the editor is entered.
        if (atMenu != null) Assert.True(atMenu());
        Program.Run("call Canvas/UI_MainMenu OnClickGameEditor");
        StandIn.RunFrames(8);
        return UI_GameEditor.GetInstance();
    }

    //编辑器做的试玩游戏（我的游戏/AG_试玩）：地面、起点、两枚金币、指示牌、存档点、尖刺、出口，
    //游戏开始时（新游戏的默认触发器）为玩家创建角色并弹出对话框；用存档槽，死三次失败，角色带一把手枪，下一关是 AG_试玩2，游戏中可以添加玩家
    public static void MakeGames()
    {
        // The loop builds "试玩2" first, then "试玩", and saves each as "AG_" plus its name under
        // "我的游戏". Both games get the brick floor from x = -2.56 to 9.6 (i from -4 to 15), an
        // origin at 0 and an exit at 8.96. Only "试玩" gets the coins, sign, save point, spikes,
        // start dialog trigger and game settings.
        UI_GameEditor ge = OpenEditor();
        TriggerData dialog = new TriggerData();
        dialog.eventData.Set(new FunctionData() { declaringType = "Game", name = "E_GameStart", type = "E" });
        dialog.actionData.Set(Dialog("向导", "欢迎来到试玩关卡"));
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
                pistol.useAction.Set(Dialog("手枪", "砰！"));
                gd.ida.Add(pistol);
            }
            // One frame runs before the save so the placed units are in the level.
            StandIn.RunFrame();
            GameEditor.SaveGame("AG_" + name, Data.GameFilePath + "/我的游戏");
        }
    }

    //像函数编辑器一样：动作"对话框"
    static FunctionData Dialog(string name, string text)
    {
        // Argument slots 1 and 2 of the dialog action take the name and the text; slot 0 is left
        // as the function info creates it.
        FunctionData fd = new FunctionData(FunctionManager.GetFunctionInfo("A", "UI_DialogBox", "Create")) { type = "A" };
        fd.varDataArray[1].Set(name);
        fd.varDataArray[2].Set(text);
        return fd;
    }

    //像重新启动程序那样回到主菜单（同一个数据目录），在游戏大厅选中试玩游戏，开始并选第一个存档槽
    public static CharacterUnit StartFromHall(Func<bool> beforeStart = null)
    {
        MakeGames();
        // Clean drops the editor session's static state, so the program starts again as if freshly
        // launched on the same data folder.
        Clean();
        Program.Start(Application.dataPath);
        if (beforeStart != null) Assert.True(beforeStart());
        // The game is selected directly through the hall's selection callback instead of the file
        // browser. The first select box chosen afterwards is the first save slot.
        UnityEngine.Object.FindObjectOfType<UI_MainMenu>().gh.SelectGameFileEnd(GameInfo.Create(Data.GameFilePath + "/我的游戏/AG_试玩"));
        Program.Run("call Canvas/UI_MainMenu/gh StartGame");
        StandIn.RunFrames(2);
        Program.Run("click Canvas/UI_SelectBoxPanel/grid/UI_SelectBox");
        StandIn.RunFrames(60);
        return (CharacterUnit)Unit.GetPlayerUnit();
    }

    //像启动程序一样：用代码做一个只有一个关卡的游戏（一排砖块地面和这些单位），开始游戏并为玩家创建角色
    public static CharacterUnit StartGame(params (string type, float x, float y)[] units)
    {
        // Range(-5, 16) covers i from -5 to 10, giving a floor from x = -3.2 to 6.4. The extra
        // units follow the floor. Each ID is type_x_y, so "Brick_Flash" at (3, 2) gets
        // "Brick_Flash_3_2".
        GameData gd = GameData.Create();
        gd.gid.name = "单位测试";
        gd.od.originPos = VectorData.Create(new Vector3(0, 1.5f, 0));
        LevelData ld = new LevelData() { id = "Level0", isInit = true };
        ld.puda.pudArray = Enumerable.Range(-5, 16).Select(i => ("Wall1", i * 0.64f, 0f)).Concat(units).Select(u => new PlaceUnitData()
            { ID = u.Item1 + "_" + u.Item2 + "_" + u.Item3, type = u.Item1, pos = VectorData.Create(new Vector3(u.Item2, u.Item3, 0)) }).ToArray();
        gd.lda.da = new ObjectData[] { ld };
        Play(gd);
        // The game built here has no start trigger, so the player unit is created explicitly.
        Game.GetInstance().CreatePlayerUnit();
        StandIn.RunFrames(2);
        return (CharacterUnit)Unit.GetPlayerUnit();
    }

    //启动程序后，像载入游戏一样经载入场景进入游戏场景（根对象由主机搭建），由场景开始游戏
    public static void Play(GameData gd)
    {
        Program.Start(NewFolder());
        GameData.SetInstance(gd);
        Scene.LoadGameScene();
        StandIn.RunFrames(4);
    }

    //按住按键直到条件成立（最多 maxFrames 帧）
    public static void HoldUntil(KeyCode key, Func<bool> done, int maxFrames = 300)
    {
        StandIn.PressKey(key);
        // done is checked before each frame, so a condition that already holds runs no frames.
        // Reaching maxFrames ends the loop without failing; callers assert afterwards.
        for (int i = 0; i < maxFrames && !done(); i++) StandIn.RunFrame();
        StandIn.ReleaseKey(key);
        // One more frame lets the game see the release.
        StandIn.RunFrame();
    }

    public static T GetSkill<T>(string type) where T : Skill
    {
        // The first live unit of that type is used; First throws when no unit of the type exists.
        return (T)UnitManager.GetInstance().UnitList.First(u => u && u.UD.type == type).GetSkill(typeof(T));
    }

    public static float Resource(string name)
    {
        return GameResourceManager.GetResourceData(name).value;
    }

    //某类界面上的文字
    public static string[] Texts<T>() where T : Component
    {
        // Each found component contributes the first Text beneath it.
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().Select(c => c.GetComponentInChildren<UnityEngine.UI.Text>().text).ToArray();
    }

    public static int FreePort()
    {
        // Port 0 asks the system for a free loopback port. The listener is stopped right away, so
        // the port is only known to be free at that moment.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // 启动项目的程序（dotnet run），每一行输出加到 lines；测试结束时关掉
    public static Process Run(string project, string args, List<string> lines)
    {
        // Here gives this source file's compile-time path. Two levels up from its folder is the
        // root that project paths are resolved against. Arguments after "--" are passed to the
        // started program.
        string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Here()), "..", ".."));
        var p = Process.Start(new ProcessStartInfo("dotnet", "run --project \"" + Path.Combine(root, project) + "\" -- " + args)
            { RedirectStandardInput = true, RedirectStandardOutput = true });
        processes.Add(p);
        // Output lines arrive on another thread, so every access to lines is made under a lock on
        // it.
        p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        p.BeginOutputReadLine();
        return p;
    }

    static string Here([CallerFilePath] string file = "") => file;

    public static bool Has(List<string> lines, string text)
    {
        lock (lines) return lines.Any(l => l.Contains(text));
    }

    // 在空闲端口启动服务器替身，游戏的服务器设置指向它；返回服务器的输出
    public static List<string> StartServer()
    {
        var log = new List<string>();
        int port = FreePort();
        // The server address is set before launch so the game connects to this port once the
        // server is ready.
        ClientControl.serverInfo = new ServerInfo() { ip = "127.0.0.1", port = port };
        Run("stubs/GameServer", port.ToString(), log);
        // Up to 180 seconds are allowed because dotnet run builds the project before it prints
        // "listening".
        WaitFor(() => Has(log, "listening"), 180);
        return log;
    }

    // 服务器收到的请求类型
    public static List<string> Requests(List<string> log)
    {
        // The request type is the second space-separated word of each line containing " -> "; for
        // example, "recv Login -> ok" gives "Login".
        lock (log) return log.Where(l => l.Contains(" -> ")).Select(l => l.Split(' ')[1]).ToList();
    }

    // 主菜单的账号面板登录：第一次打开时自动登录，否则点击账号按钮
    public static bool Login()
    {
        // The two-second window catches the automatic login on first opening; only if that fails
        // is the account button clicked.
        if (RunUntil(() => User.GetUserInfo() != null, 2)) return true;
        Program.Run("click Canvas/UI_UserPanel/userButton");
        return RunUntil(() => User.GetUserInfo() != null);
    }

    // 运行帧直到条件成立（网络回复在另一个线程到达，主线程的 Update 里回调）
    public static bool RunUntil(Func<bool> done, int seconds = 10)
    {
        // The timeout is wall-clock time, not frames. Returning false instead of asserting lets
        // callers such as Login try another way.
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.Now > end) return false;
            StandIn.RunFrame();
            // The short sleep gives the network thread time to deliver replies between frames.
            Thread.Sleep(5);
        }
        return true;
    }

    public static void WaitFor(Func<bool> done, int seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end) Thread.Sleep(50);
        // The final check asserts whatever state the condition has once the deadline is reached.
        Assert.True(done());
    }

    //上一次运行留下的静态状态：游戏没有退出，它的触发器还注册在游戏事件上
    public static void Clean()
    {
        GameData.SetInstance(null);
        GameData.SetInstance_ED(null);
        PlayerManager.gamePlayerInfoArray = null;
        PlayerInfoManager.instance = null;
        GameEditor.useLevelId = null;
        UI_GameEditor.uploadGameID = null;
        Game.gli = new GameLoadInfo();
        Game.InitGameArchiveData = null;
        Game.InitLevelID = null;
        Game.InitPoint = Data.NullVector2;
        Game.isWin = UI_Over.isOver = false;
        User.Clear();
        UI_InfoBox.lastCreatedInfoBox = null;
        XInput.OpenControlInput();
        // These private static fields are reached through reflection. The (object) cast gives the
        // tuple array one element type, so the values false and a list can share it.
        foreach (var (t, f, v) in new[] { (typeof(UI_GameHall), "lastSelectGameInfo", null), (typeof(UI_MainMenu), "loadGameFileEnd", (object)false),
            (typeof(UI_NodeManager), "nodeManagerList", new List<UI_NodeManager>()), (typeof(PlayerManager), "instance", null) })
            t.GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, v);
        // Clearing every delegate-typed private static field of Game drops event handlers left
        // registered by earlier games' triggers.
        foreach (var f in typeof(Game).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
    }

    public void Dispose()
    {
        // Kill(true) also ends the process's child processes, which matters for dotnet run.
        // Waiting for exit comes before the folders are deleted.
        foreach (var p in processes) { p.Kill(true); p.WaitForExit(); }
        processes.Clear();
        ClientControl.Close(false);
        ClientControl.serverInfo = null;
        Clean();
        foreach (string f in folders) Directory.Delete(f, true);
        folders.Clear();
    }
}
