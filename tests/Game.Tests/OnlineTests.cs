/*
 * Checks online features at three levels: login and the file browser against the server from
 * StartServer, exact replies from a TcpListener made by AnswerEveryRequest that answers every
 * request with one fixed JSON string, and two separate host processes wrapped by Peer that play a
 * LAN game over loopback. Pointing ClientControl.serverInfo or ServerInfo.json at FreePort()
 * exercises connection failure with nothing listening. Each test that makes a listener stops it at
 * its end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// 联网：账号登录、文件浏览器的服务器列表和排行榜、ClientControl 的错误回复、服务器下载面板、局域网联机
/// </summary>
public class OnlineTests : GameTest
{
    [Fact]
    public void PcLoginOfNewUserRegistersTheTemporaryAccount()
    {
        StartServer();
        Program.Start(NewFolder());
        Assert.True(Login());
        // 服务器没有这个账号：注册新的临时账号并记住它，账号面板显示它的名字
        Assert.StartsWith("TA_", User.GetUserID());
        Assert.Equal(User.GetUserID(), PlayerPrefs.GetString("[User_TA]"));
        var panel = UnityEngine.Object.FindObjectOfType<UI_UserPanel>();
        Assert.Equal("未命名的用户", panel.nameText.text);

        // 没有载入游戏时，头像从内部图片中选
        StandIn.Click(panel.iconButton_I.gameObject);
        // Picks the sprite frame by its label text; First throws if no frame is named Belvanex,
        // which fails the test.
        UnityEngine.Object.FindObjectsOfType(typeof(UI_SpriteFrame)).Cast<UI_SpriteFrame>().First(f => f.nameText.text == "Belvanex").OnClick();
        Assert.Equal("Belvanex", User.GetUserInfo().iconID);
    }

    // 浏览器打开上次保存的服务器分类 "玩家创作"
    static UI_GameFielSelectPanel OpenServerCategory()
    {
        // The one-entry [SCIS] list is stored before Create, because the browser opens the saved
        // category when it is created.
        InternalData.Save("[SCIS]", new[] { new UI_GameFielSelectPanel.ServerClassificationInfo() { name = "玩家创作", path = "X:\\DataBase\\GF" } });
        return UI_GameFielSelectPanel.Create(null);
    }

    [Fact]
    public void FileBrowserServerListComesBackEmpty()
    {
        Start();
        var log = StartServer();
        var browser = OpenServerCategory();

        // An empty [GAGF] reply ends on the empty-list label with no info box, which sets it apart
        // from the connection-error test.
        Assert.True(RunUntil(() => browser.loadText.text == "没有找到游戏文件"));
        Assert.Contains("[GAGF]", Requests(log));
        Assert.Null(UI_InfoBox.lastCreatedInfoBox);
    }

    // 一个把每个请求都回复成 json 的服务器，游戏的服务器设置指向它
    static TcpListener AnswerEveryRequest(string json)
    {
        // Port 0 lets the OS choose a free port; LocalEndpoint then gives its number, and
        // serverInfo points at it before any request is sent.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        ClientControl.serverInfo = new ServerInfo() { ip = "127.0.0.1", port = ((IPEndPoint)listener.LocalEndpoint).Port };
        // The background thread accepts a single connection; each receive of up to 4096 bytes,
        // however many requests it holds, gets one copy of the JSON, and a zero-byte receive after
        // the client closes ends the loop.
        new Thread(() =>
        {
            try
            {
                using (var sk = listener.AcceptSocket())
                    while (sk.Receive(new byte[4096]) > 0)
                        sk.Send(SocketReceive.GetSendBytes(json));
            }
            catch (SocketException) { } // 客户端关闭了连接
        }) { IsBackground = true }.Start();
        // Returned so the test can stop it when done.
        return listener;
    }

    [Fact]
    public void FileBrowserRankingWithEntriesListsThemAndAnEntryOpensTheUserMenu()
    {
        MakeGames();
        // Every request, whatever its type, gets this [GRL] reply with two entries and a count of
        // 2.
        var fake = AnswerEveryRequest("{\"type\":\"[GRL]\",\"rl\":{\"cis\":[{\"r\":1,\"n\":\"小明\",\"u\":\"U1\"},{\"r\":2,\"n\":\"小红\",\"u\":\"U2\"}],\"count\":2}}");
        UI_GameFielSelectPanel.Create(null);
        // A few frames let the panel build its buttons before the clicks below look them up by
        // path.
        StandIn.RunFrames(3);
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp_New/grid/本地游戏/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/我的游戏/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/AG_试玩/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/rankingButton");

        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<UI_RankingList>() != null));
        var entries = UnityEngine.Object.FindObjectOfType<UI_RankingList>().gridRt.GetComponentsInChildren<UI_RankingListInfo>();
        // The two named entries come first in reply order, then three summary rows, the last
        // showing the reply's count of 2.
        Assert.Equal(new[] { "小明", "小红", "平均死亡 - 0", "平均时间 - 0", "排行人数 - 2" }, entries.Select(e => e.nameText.text));
        StandIn.Click(entries[0].gameObject);
        // Clicking a named entry opens a select box that offers viewing the user's info.
        Assert.Contains("查看信息", Texts<UI_SelectBox>());
        fake.Stop();
    }

    [Fact]
    public void FileBrowserWithServerStoppedShowsConnectionError()
    {
        Start();
        // Nothing listens on this port, so the request fails and an info box reports the
        // connection error.
        ClientControl.serverInfo = new ServerInfo() { ip = "127.0.0.1", port = FreePort() };
        OpenServerCategory();

        Assert.True(RunUntil(() => UI_InfoBox.lastCreatedInfoBox != null));
        Assert.Equal("连接服务器发生错误！", UI_InfoBox.lastCreatedInfoBox.GetLabel());
    }

    [Fact]
    public void ErrorAnswerGoesToErrorCallbackAndClosedRequestsAreDropped()
    {
        Start();
        var listener = AnswerEveryRequest("{\"type\":\"[GRL]\",\"content\":\"X\"}");

        Exception error = null;
        JsonTI answer = null;
        // This reply is routed as an error: De_errorCallback receives an exception and the answer
        // callback is never called.
        ClientControl.Send("[GRL]", "id", j => answer = j).De_errorCallback += e => error = e;
        Assert.True(RunUntil(() => error != null));
        Assert.Null(answer);

        ClientControl.Send("[GRL]", "id", j => answer = j);
        // Closing right after Send drops the pending request; 20 frames with 5 ms sleeps give any
        // reply time to arrive, and the answer must still be null.
        ClientControl.Close(false);
        for (int i = 0; i < 20; i++) { StandIn.RunFrame(); Thread.Sleep(5); }
        Assert.Null(answer);
        listener.Stop();
    }

    [Fact]
    public void ServerDownPanelFailsWhenTheServerHasNoSuchGame()
    {
        Start();
        StartServer();
        bool called = false;
        // The server has no G1, so the panel must report failure, never call the completion
        // callback and leave no AG_G1 folder behind.
        var sdp = UI_ServerDownPanel.Create("G1", Data.ServerDownloadPath + "/AG_G1", p => called = true);

        Assert.True(RunUntil(() => sdp.scheduleText.text.Contains("下载失败")));
        Assert.False(called);
        Assert.False(Directory.Exists(Data.ServerDownloadPath + "/AG_G1"));
    }

    [Fact]
    public void ServerDownPanelWritesNothingOutsideTheDownloadFolder()
    {
        Start();
        // The reply's FullPath climbs out of the download folder with ../; the panel must fail
        // instead of writing x.txt one level above ServerDownloadPath_DCF.
        var fake = AnswerEveryRequest("{\"type\":\"[GFT_DATA]\",\"fti\":{\"FullPath\":\"../x.txt\",\"value\":\"x\"}}");
        var sdp = UI_ServerDownPanel.Create("G1", Data.ServerDownloadPath + "/AG_G1", null);

        Assert.True(RunUntil(() => sdp.scheduleText.text.Contains("下载失败")));
        Assert.False(File.Exists(Data.ServerDownloadPath_DCF + "/../x.txt"));
        fake.Stop();
    }

    /// <summary>
    /// Copies the files of this folder, then each subfolder into a same-named folder under to;
    /// File.Copy without overwrite throws if a target file already exists.
    /// </summary>
    static void CopyDirectory(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) CopyDirectory(d, Path.Combine(to, Path.GetFileName(d)));
    }

    // 一个玩家：host 程序的进程，命令从标准输入给出
    class Peer
    {
        /// <summary>
        /// Output lines of the host process; Show reads it under lock while new lines keep
        /// arriving.
        /// </summary>
        public List<string> log = new List<string>();
        Process p;
        public Peer(string data)
        {
            // The data folder is quoted so a path with spaces stays one argument; the constructor
            // then waits, with a limit of 300, for the main menu line.
            p = Run("host", "\"" + data + "\"", log);
            WaitFor(() => Has(log, "[host] scene MainMenu"), 300);
        }
        public void Do(params string[] commands)
        {
            // Only writes the commands to standard input; it does not wait for them to run.
            foreach (string c in commands) p.StandardInput.WriteLine(c);
        }
        // show 的输出：等前面的命令都运行完，到 show 之后的那个 frames 1
        public string Show()
        {
            int n;
            // Remembers the log length first so earlier show output is ignored; the wait ends when
            // a '> frames 1' echo follows a '> show' echo after that point, and the returned text
            // runs from '> show' to the end of the log.
            lock (log) n = log.Count;
            Do("show", "frames 1");
            WaitFor(() => { lock (log) return log.Skip(n).SkipWhile(l => l != "> show").Any(l => l == "> frames 1"); }, 30);
            lock (log) return string.Join("\n", log.Skip(n).SkipWhile(l => l != "> show"));
        }
    }

    [Fact]
    public void TwoHostsOnLoopbackPlayTheSameLanGame()
    {
        MakeGames();
        // The second host gets a new data folder with AG_试玩2 copied to the same relative path, so
        // both hosts have a game of that name.
        string a = Application.dataPath, b = NewFolder(), game = "/GameFile/我的游戏/AG_试玩2";
        CopyDirectory(a + game, b + game);
        // 两个程序的服务器设置指向本机没有服务器的端口：登录失败，加入的玩家用自己的名字
        foreach (string d in new[] { a, b })
        {
            Directory.CreateDirectory(d + "/StreamingAssets");
            // Each folder gets its own FreePort() number in ServerInfo.json.
            File.WriteAllText(d + "/StreamingAssets/ServerInfo.json", "{\"ip\":\"127.0.0.1\",\"port\":" + FreePort() + "}");
        }
        var host = new Peer(a);
        var join = new Peer(b);
        // 两个程序一起运行帧，直到这个玩家的 show 里出现其中一段文字
        string Until(Peer p, params string[] texts)
        {
            string s = "";
            // At most 100 rounds, each running 5 frames on both hosts before reading p's show
            // output; it stops as soon as any text appears, and the Assert then fails with the
            // last output if none did.
            for (int i = 0; i < 100 && !texts.Any(s.Contains); i++) { host.Do("frames 5"); join.Do("frames 5"); s = p.Show(); }
            Assert.Contains(texts, s.Contains);
            return s;
        }

        host.Do("call Canvas/UI_MainMenu OnClickNetButton", "click Canvas/UI_MainMenu/net/createButton");
        Until(host, "主机IP：");
        join.Do("call Canvas/UI_MainMenu OnClickNetButton");
        Until(join, "玩家1 的游戏  127.0.0.1");
        join.Do("type Canvas/UI_MainMenu/net/ipIF 127.0.0.1", "click Canvas/UI_MainMenu/net/joinButton");
        // Both players log in under 玩家1, so each host must list the host entry and the joining
        // player renamed with a trailing underscore.
        foreach (Peer p in new[] { host, join })
            foreach (string t in new[] { "玩家1 (主机)", "玩家1_" }) Until(p, "text \"" + t + "\""); // 同名时加 "_"

        // 主机在文件浏览器里选择游戏，加入的玩家找到自己的同名游戏；主机开始游戏
        host.Do("call Canvas/UI_MainMenu/gh SelectGameFile", "frames 10", "click Canvas/UI_GameFileSelectPanel/sp/grid/我的游戏/button", "frames 10",
            "click Canvas/UI_GameFileSelectPanel/sp/grid/AG_试玩2/button", "frames 10", "call Canvas/UI_GameFileSelectPanel OnClickSelectButton");
        // Waits on the joining host, which must show the game the host selected.
        Until(join, "nameText \"试玩2");
        host.Do("call Canvas/UI_MainMenu/gh StartGame");
        // The floating name text marks that play began, and the same output must report scene
        // Game.
        foreach (Peer p in new[] { host, join }) Assert.Contains("scene Game", Until(p, "UI_FloatingText")); // 游戏开始：角色的名字

        // 游戏中加入的玩家发一句聊天，经主机同步到双方的信息面板
        join.Do("key Return", "key Return", "type Canvas/UI_InfoInputBox/inputField 你好", "key Return");
        Until(host, "]: 你好\"");
        // The message must also come back to the player who sent it.
        Until(join, "]: 你好\"");
    }
}
