/*
 * Runs the game against the server from StartServer and checks what reaches it through the request
 * log: a chat message that also shows as barrage text, and an editor upload whose data requests
 * match the entries of the saved game folder. Both tests wait with RunUntil before reading
 * Requests, because the server's output arrives asynchronously.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 联网（服务器替身）：玩家留言与弹幕、编辑器上传游戏
/// </summary>
public class NetTests : GameTest
{
    [Fact]
    public void PlayerMessageIsSentToTheServerAndShownAsBarrage()
    {
        // 登录后从游戏大厅开始游戏，在聊天框里留言
        var log = StartServer();
        StartFromHall(Login);
        Program.Run("key Return");
        foreach (string text in new[] { "kqly", "ly 你好" }) // 开启玩家留言，然后留言
        {
            Program.Run("key Return");
            Program.Run("type Canvas/UI_InfoInputBox/inputField " + text);
            Program.Run("key Return");
        }

        Assert.True(RunUntil(() => Texts<UI_Barrage>().Contains("你好")));
        Assert.Contains("<PM>", Requests(log));
        // Only the second message is counted; the first typed text, kqly, does not add to
        // playerPMCount.
        Assert.Equal(1, PlayerMessage.playerPMCount);
    }

    [Fact]
    public void EditorUploadSendsEveryFolderAndFileThenTheEnd()
    {
        var log = StartServer();
        OpenEditor(Login);
        GameInfoData gid = GameData.GetInstance().gid;
        gid.name = "上传测试";
        gid.author = "小明";
        // gt and gd are set to the name at index 1 of each enum, not the first.
        gid.gt = Enum.GetNames(typeof(GameFileFindInfo.GameType))[1];
        gid.gd = Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty))[1];
        Program.Run("call Canvas/UI_GameEditor SaveGame False");
        // 这个版本已经试玩通关过：上传检查通过后直接上传
        UI_GameEditor.uploadGameID = gid.id;
        UI_GameEditor.uploadGameVer = gid.ver;
        Game.isWin = true;
        Program.Run("call Canvas/UI_GameEditor UploadGame");

        Assert.True(RunUntil(() => UI_InfoBox.lastCreatedInfoBox.GetLabel() == "上传完成！"));
        // Counts every folder and file under the saved game path, recursively, to build the
        // expected number of data requests.
        int entries = Directory.GetFileSystemEntries(gid.GetFileFullPath(), "*", SearchOption.AllDirectories).Length;
        //服务器的输出是异步读到的：等到最后一条请求也记下
        RunUntil(() => Requests(log).Count(r => r == "<GFT_DATA>") == 1 + entries + 1, 5);
        // Expected total is one request per entry plus two more, the last one ending the upload;
        // for example 2 folders and 5 files give 9. The wait above is not asserted, so this line
        // is the one that fails with the real count.
        Assert.Equal(1 + entries + 1, Requests(log).Count(r => r == "<GFT_DATA>"));
    }
}
