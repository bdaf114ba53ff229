using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// 联网：游戏服务器的替身（stubs/GameServer 进程）、ClientControl、文件浏览器的服务器列表和排行榜、服务器下载面板、局域网联机
/// </summary>
public class OnlineTests : IDisposable
{
    Process server;
    TcpListener fake;
    readonly List<string> serverLog = new List<string>();

    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    internal static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // 启动项目的程序（dotnet run），每一行输出交给 onLine
    internal static Process Run(string project, string args, List<string> lines)
    {
        var psi = new ProcessStartInfo("dotnet", "run --project \"" + Path.Combine(Root(), project) + "\" -- " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        var p = Process.Start(psi);
        p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
        p.BeginOutputReadLine();
        return p;
    }

    internal static bool Has(List<string> lines, string text)
    {
        lock (lines) return lines.Any(l => l.Contains(text));
    }

    // 运行帧直到条件成立（网络回复在另一个线程到达，主线程的 Update 里回调）
    internal static bool RunUntil(Func<bool> done, int seconds = 10)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.Now > end) return false;
            StandIn.RunFrame();
            Thread.Sleep(5);
        }
        return true;
    }

    internal static void WaitFor(Func<bool> done, int seconds)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end) Thread.Sleep(50);
        Assert.True(done());
    }

    // 游戏的服务器设置指向本机的一个空闲端口；with server = 在那里启动服务器替身
    int UseServer(bool withServer)
    {
        GameTest.Start();
        User.Clear();
        UI_InfoBox.lastCreatedInfoBox = null;
        int port = FreePort();
        ClientControl.serverInfo = new ServerInfo() { ip = "127.0.0.1", port = port };
        if (withServer)
        {
            server = Run("stubs/GameServer", port.ToString(), serverLog);
            WaitFor(() => Has(serverLog, "listening"), 180);
        }
        return port;
    }

    List<string> Answers()
    {
        lock (serverLog) return serverLog.Where(l => l.Contains(" -> ")).Select(l => l.Substring(l.IndexOf(" -> ") + 4)).ToList();
    }

    public void Dispose()
    {
        ClientControl.Close(false);
        ClientControl.serverInfo = null;
        if (server != null) server.Kill(true);
        if (fake != null) fake.Stop();
    }

    [Fact]
    public void PcLoginOfNewUserRegistersTheTemporaryAccount()
    {
        UseServer(true);
        var panel = StandIn.BuildObject("UI_UserPanel", typeof(RectTransform), typeof(UI_UserPanel)).GetComponent<UI_UserPanel>();
        // 第一次打开账号面板时自动登录，否则点击账号按钮登录
        if (!RunUntil(() => User.GetUserInfo() != null, 3))
        {
            StandIn.Click(panel.userButton.gameObject);
            Assert.True(RunUntil(() => User.GetUserInfo() != null));
        }
        Assert.Equal(new[] { "{\"type\":\"[UI]\",\"content\":\"Null\"}", "{\"type\":\"<UI>\",\"content\":\"Y\"}" }, Answers().Take(2));
        Assert.StartsWith("TA_", User.GetUserID());
        Assert.Equal("未命名的用户", panel.nameText.text);

        // 没有载入游戏时，头像从内部图片中选
        StandIn.Click(panel.iconButton_I.gameObject);
        UnityEngine.Object.FindObjectsOfType(typeof(UI_SpriteFrame)).Cast<UI_SpriteFrame>().First(f => f.nameText.text == "Belvanex").OnClick();
        Assert.Equal("Belvanex", User.GetUserInfo().iconID);
    }

    // 浏览器打开上次保存的服务器分类 "玩家创作"
    static UI_GameFielSelectPanel OpenServerCategory()
    {
        InternalData.Save("[SCIS]", new[] { new UI_GameFielSelectPanel.ServerClassificationInfo() { name = "玩家创作", path = "X:\\DataBase\\GF" } });
        return UI_GameFielSelectPanel.Create(null);
    }

    [Fact]
    public void FileBrowserServerListComesBackEmpty()
    {
        UseServer(true);
        var browser = OpenServerCategory();

        Assert.True(RunUntil(() => browser.loadText.text == "没有找到游戏文件"));
        Assert.Contains("{\"type\":\"[GAGF]\",\"content\":\"Null\"}", Answers());
        Assert.Null(UI_InfoBox.lastCreatedInfoBox);
    }

    // 一个把每个请求都回复成 json 的服务器
    void AnswerEveryRequest(string json)
    {
        fake = new TcpListener(IPAddress.Loopback, UseServer(false));
        fake.Start();
        new Thread(() =>
        {
            try
            {
                using (var sk = fake.AcceptSocket())
                    while (sk.Receive(new byte[4096]) > 0)
                        sk.Send(SocketReceive.GetSendBytes(json));
            }
            catch (SocketException) { }
        }) { IsBackground = true }.Start();
    }

    [Fact]
    public void FileBrowserRankingWithEntriesListsThemAndAnEntryOpensTheUserMenu()
    {
        AnswerEveryRequest("{\"type\":\"[GRL]\",\"rl\":{\"cis\":[{\"r\":1,\"n\":\"小明\",\"u\":\"U1\"},{\"r\":2,\"n\":\"小红\",\"u\":\"U2\"}],\"count\":2}}");
        string game = Path.GetFileName(CreateGame());
        UI_GameFielSelectPanel.Create(null);
        StandIn.RunFrames(3);
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp_New/grid/本地游戏/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/" + game + "/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/rankingButton");

        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_RankingList>() != null));
        var entries = UnityEngine.Object.FindObjectOfType<UI_RankingList>().gridRt.GetComponentsInChildren<UI_RankingListInfo>();
        Assert.Equal(new[] { "小明", "小红", "平均死亡 - 0", "平均时间 - 0", "排行人数 - 2" }, entries.Select(e => e.nameText.text));
        StandIn.Click(entries[0].gameObject);
        Assert.Contains("查看信息", PlayTests.Texts<UI_SelectBox>());
    }

    [Fact]
    public void FileBrowserWithServerStoppedShowsConnectionError()
    {
        UseServer(false);
        OpenServerCategory();

        Assert.True(RunUntil(() => UI_InfoBox.lastCreatedInfoBox != null));
        Assert.Equal("连接服务器发生错误！", UI_InfoBox.lastCreatedInfoBox.GetLabel());
    }

    [Fact]
    public void ErrorAnswerGoesToErrorCallbackAndClosedRequestsAreDropped()
    {
        GameTest.Start();
        // 一个总是回复错误 "X" 的服务器
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ClientControl.serverInfo = new ServerInfo() { ip = "127.0.0.1", port = ((IPEndPoint)listener.LocalEndpoint).Port };
        new Thread(() =>
        {
            try
            {
                using (var sk = listener.AcceptSocket())
                    while (sk.Receive(new byte[4096]) > 0)
                        sk.Send(SocketReceive.GetSendBytes("{\"type\":\"[GRL]\",\"content\":\"X\"}"));
            }
            catch (SocketException) { } // 客户端关闭了连接
        }) { IsBackground = true }.Start();

        Exception error = null;
        JsonTI answer = null;
        ClientControl.Send("[GRL]", "id", j => answer = j).De_errorCallback += e => error = e;
        Assert.True(RunUntil(() => error != null));
        Assert.Null(answer);

        ClientControl.Send("[GRL]", "id", j => answer = j);
        ClientControl.Close(false);
        for (int i = 0; i < 20; i++) { StandIn.RunFrame(); Thread.Sleep(5); }
        Assert.Null(answer);
        listener.Stop();
    }

    [Fact]
    public void ServerDownPanelFailsWhenTheServerHasNoSuchGame()
    {
        UseServer(true);
        bool called = false;
        var sdp = UI_ServerDownPanel.Create("G1", Data.ServerDownloadPath + "/AG_G1", p => called = true);

        Assert.True(RunUntil(() => sdp.scheduleText.text.Contains("下载失败")));
        Assert.False(called);
        Assert.False(Directory.Exists(Data.ServerDownloadPath + "/AG_G1"));
    }

    [Fact]
    public void ServerDownPanelWritesNothingOutsideTheDownloadFolder()
    {
        AnswerEveryRequest("{\"type\":\"[GFT_DATA]\",\"fti\":{\"FullPath\":\"../x.txt\",\"value\":\"x\"}}");
        var sdp = UI_ServerDownPanel.Create("G1", Data.ServerDownloadPath + "/AG_G1", null);

        Assert.True(RunUntil(() => sdp.scheduleText.text.Contains("下载失败")));
        Assert.False(File.Exists(Data.ServerDownloadPath_DCF + "/../x.txt"));
    }

    // 编辑器里新建并保存一个游戏，返回游戏文件夹
    internal static string CreateGame()
    {
        typeof(Scene).GetField("sceneName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "GameEditor_");
        GameData.SetInstance(null);
        StandIn.BuildObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        GameEditor.GetInstance();
        StandIn.RunFrames(2);
        GameData.GetInstance().gid.name = "联机测试";
        PlaceUnitManager.CreatePlaceUnit("Origin", new Vector3(0, 0, 0), LevelManager.GetInitLevel());
        StandIn.RunFrame();
        GameEditor.SaveGame("AG_联机测试", Data.GameFilePath);
        return Data.GameFilePath + "/AG_联机测试";
    }

    static void CopyDirectory(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) CopyDirectory(d, Path.Combine(to, Path.GetFileName(d)));
    }

    // 一个玩家：host 程序的进程，命令从标准输入给出
    class Peer
    {
        public Process p;
        public List<string> log = new List<string>();
        public Peer(string data)
        {
            p = Run("host", "\"" + data + "\"", log);
            WaitFor(() => Has(log, "[host] scene MainMenu"), 300);
        }
        public void Do(params string[] commands)
        {
            foreach (string c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine("# end " + commands.Length);
            p.StandardInput.WriteLine("frames 1");
            Thread.Sleep(300);
        }
        // 最后一次 show 的输出
        public string Show()
        {
            int n;
            lock (log) n = log.Count;
            p.StandardInput.WriteLine("show");
            p.StandardInput.WriteLine("frames 1");
            // 前面的命令可能还在运行：等到 show 的输出之后的那个 frames 1
            WaitFor(() => { lock (log) return log.Skip(n).SkipWhile(l => l != "> show").Any(l => l == "> frames 1"); }, 30);
            lock (log) return string.Join("\n", log.Skip(n).SkipWhile(l => l != "> show"));
        }
    }

    [Fact]
    public void TwoHostsOnLoopbackPlayTheSameLanGame()
    {
        string a = GameTest.Start();
        string game = CreateGame();
        string name = Path.GetFileName(game);
        string b = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
        CopyDirectory(game, Path.Combine(b, "GameFile", name));

        var host = new Peer(a);
        var join = new Peer(b);
        try
        {
            host.Do("call Canvas/UI_MainMenu OnClickNetButton", "click Canvas/UI_MainMenu/net/createButton", "frames 20");
            join.Do("call Canvas/UI_MainMenu OnClickNetButton", "frames 20");
            host.Do("frames 20");
            join.Do("frames 20");
            Assert.Contains("玩家1 的游戏  127.0.0.1", join.Show());
            join.Do("type Canvas/UI_MainMenu/net/ipIF 127.0.0.1", "click Canvas/UI_MainMenu/net/joinButton", "frames 20");
            host.Do("frames 20");
            join.Do("frames 20");
            Assert.Contains("主机IP：", host.Show());
            // 加入的玩家同名时加 "_"；本机有服务器时它已登录，用账号的名字
            string lobby = host.Show();
            Assert.Contains("text \"玩家1 (主机)\"", lobby);
            Assert.Matches("text \"(玩家1_|未命名的用户)\"", lobby);
            lobby = join.Show();
            Assert.Contains("text \"玩家1 (主机)\"", lobby);
            Assert.Matches("text \"(玩家1_|未命名的用户)\"", lobby);

            // 主机在文件浏览器里选择游戏，加入的玩家找到自己的同名游戏；主机开始游戏
            host.Do("call Canvas/UI_MainMenu/gh SelectGameFile", "frames 10",
                "click Canvas/UI_GameFileSelectPanel/sp/grid/" + name + "/button", "frames 10",
                "call Canvas/UI_GameFileSelectPanel OnClickSelectButton", "frames 10");
            join.Do("frames 20");
            Assert.Contains("nameText \"联机测试", join.Show());
            host.Do("call Canvas/UI_MainMenu/gh StartGame", "frames 30");
            join.Do("frames 30");
            Assert.Contains("scene Game", host.Show());
            Assert.Contains("scene Game", join.Show());

            // 游戏中加入的玩家发一句聊天，经主机同步到双方的信息面板
            join.Do("key Return", "key Return", "type Canvas/UI_InfoInputBox/inputField 你好", "key Return", "frames 5");
            host.Do("frames 5");
            join.Do("frames 5");
            Assert.Contains("]: 你好\"", host.Show());
            Assert.Contains("]: 你好\"", join.Show());
        }
        finally
        {
            host.p.Kill(true);
            join.p.Kill(true);
        }
    }
}
