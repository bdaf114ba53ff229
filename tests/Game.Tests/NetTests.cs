using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 联网（服务器替身）：玩家留言与弹幕、文件浏览器的服务器查找、编辑器上传游戏
/// </summary>
public class NetTests : IDisposable
{
    Process server;
    readonly List<string> serverLog = new List<string>();

    // 在空闲端口启动服务器替身，游戏的服务器设置指向它
    void StartServer()
    {
        int port = OnlineTests.FreePort();
        ClientControl.serverInfo = new ServerInfo() { ip = "127.0.0.1", port = port };
        User.Clear();
        UI_InfoBox.lastCreatedInfoBox = null;
        server = OnlineTests.Run("stubs/GameServer", port.ToString(), serverLog);
        OnlineTests.WaitFor(() => OnlineTests.Has(serverLog, "listening"), 180);
    }

    // 服务器收到的请求类型
    List<string> Requests()
    {
        lock (serverLog) return serverLog.Where(l => l.Contains(" -> ")).Select(l => l.Split(' ')[1]).ToList();
    }

    // 编辑器新建的游戏（带默认的创建角色触发器）：一段地面和起点
    static string MakeGame()
    {
        typeof(Scene).GetField("sceneName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "GameEditor_");
        GameData.SetInstance_ED(null);
        StandIn.BuildObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        GameEditor.GetInstance().CreateGame();
        StandIn.RunFrames(2);
        Level l = LevelManager.GetInitLevel();
        for (int i = -3; i <= 3; i++) PlaceUnitManager.CreatePlaceUnit("Wall1", new Vector3(i * 0.64f, 0, 0), l);
        PlaceUnitManager.CreatePlaceUnit("Origin", new Vector3(0, 0.64f, 0), l);
        StandIn.RunFrame();
        GameEditor.SaveGame("AG_留言", Data.GameFilePath);
        return Data.GameFilePath + "/AG_留言";
    }

    // 主菜单的账号面板登录：第一次打开时自动登录，否则点击账号按钮
    static bool Login()
    {
        if (OnlineTests.RunUntil(() => User.GetUserInfo() != null, 2)) return true;
        Program.Run("click Canvas/UI_UserPanel/userButton");
        return OnlineTests.RunUntil(() => User.GetUserInfo() != null);
    }

    public void Dispose()
    {
        ClientControl.Close(false);
        ClientControl.serverInfo = null;
        PlayTests.Clean();
        Game.isWin = false;
        UI_GameEditor.uploadGameID = null;
        if (server != null) server.Kill(true);
    }

    [Fact]
    public void PlayerMessageIsSentToTheServerAndShownAsBarrage()
    {
        string path = GameTest.Start();
        string game = MakeGame();
        StartServer();
        PlayTests.Clean();
        // 登录后从游戏大厅开始这个游戏，在聊天框里留言
        Program.Start(path);
        Assert.True(Login());
        UnityEngine.Object.FindObjectOfType<UI_MainMenu>().gh.SelectGameFileEnd(GameInfo.Create(game));
        Program.Run("call Canvas/UI_MainMenu/gh StartGame");
        StandIn.RunFrames(30);

        Program.Run("key Return");
        foreach (string text in new[] { "kqly", "ly 你好" }) // 开启玩家留言，然后留言
        {
            Program.Run("key Return");
            Program.Run("type Canvas/UI_InfoInputBox/inputField " + text);
            Program.Run("key Return");
        }

        Assert.True(OnlineTests.RunUntil(() => PlayTests.Texts<UI_Barrage>().Contains("你好")));
        Assert.Contains("<PM>", Requests());
        Assert.Equal(1, PlayerMessage.playerPMCount);
    }

    [Fact]
    public void FileBrowserSearchAsksTheServerAndFindsNothing()
    {
        GameTest.Start();
        StartServer();
        var browser = UI_GameFielSelectPanel.CreateFind(new GameFileFindInfo() { name = "测试" }, null);

        Assert.True(OnlineTests.RunUntil(() => browser.loadText.text == "没有找到游戏文件"));
        Assert.Equal(new[] { "[FAGF]" }, Requests().Where(r => r != "[GDC]"));
    }

    [Fact]
    public void EditorUploadSendsEveryFolderAndFileThenTheEnd()
    {
        string path = GameTest.NewFolder();
        StartServer();
        Program.Start(path);
        Assert.True(Login());
        Program.Run("call Canvas/UI_MainMenu OnClickGameEditor");
        StandIn.RunFrames(8);
        GameInfoData gid = GameData.GetInstance().gid;
        gid.name = "上传测试";
        gid.author = "小明";
        gid.gt = Enum.GetNames(typeof(GameFileFindInfo.GameType))[1];
        gid.gd = Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty))[1];
        Program.Run("call Canvas/UI_GameEditor SaveGame False");
        // 这个版本已经试玩通关过：上传检查通过后直接上传
        UI_GameEditor.uploadGameID = gid.id;
        UI_GameEditor.uploadGameVer = gid.ver;
        Game.isWin = true;
        Program.Run("call Canvas/UI_GameEditor UploadGame");

        Assert.True(OnlineTests.RunUntil(() => UI_InfoBox.lastCreatedInfoBox.GetLabel() == "上传完成！"));
        int entries = Directory.GetFileSystemEntries(gid.GetFileFullPath(), "*", SearchOption.AllDirectories).Length;
        Assert.Equal(1 + entries + 1, Requests().Count(r => r == "<GFT_DATA>"));
    }
}
