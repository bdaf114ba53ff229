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
/// 联网：游戏服务器的替身（stubs/GameServer 进程）、ClientControl、文件浏览器的服务器列表、服务器下载面板、局域网联机
/// </summary>
public class OnlineTests : IDisposable
{
    Process server;
    readonly List<string> serverLog = new List<string>();

    static string Root([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // 启动项目的程序（dotnet run），每一行输出交给 onLine
    static Process Run(string project, string args, List<string> lines)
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

    static bool Has(List<string> lines, string text)
    {
        lock (lines) return lines.Any(l => l.Contains(text));
    }

    // 运行帧直到条件成立（网络回复在另一个线程到达，主线程的 Update 里回调）
    static bool RunUntil(Func<bool> done, int seconds = 10)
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

    static void WaitFor(Func<bool> done, int seconds)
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
    }

    [Fact]
    public void PcLoginOfNewUserRegistersTheTemporaryAccount()
    {
        UseServer(true);
        var panel = StandIn.BuildObject("UI_UserPanel", typeof(RectTransform), typeof(UI_UserPanel)).GetComponent<UI_UserPanel>();
        StandIn.RunFrame();
        StandIn.Click(panel.userButton.gameObject);

        Assert.True(RunUntil(() => User.GetUserInfo() != null));
        Assert.Equal(new[] { "{\"type\":\"[UI]\",\"content\":\"Null\"}", "{\"type\":\"<UI>\",\"content\":\"Y\"}" }, Answers().Take(2));
        Assert.StartsWith("TA_", User.GetUserID());
        Assert.Equal("未命名的用户", panel.nameText.text);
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
            using (var sk = listener.AcceptSocket())
                while (sk.Receive(new byte[4096]) > 0)
                    sk.Send(SocketReceive.GetSendBytes("{\"type\":\"[GRL]\",\"content\":\"X\"}"));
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
}
