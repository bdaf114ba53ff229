/*
 * Drives the main menu as a user would, through Program commands that call methods, click or
 * select named objects, and press keys. Each test then checks the results in PlayerPrefs, the
 * files in the game folder, the active scene or the screen text. Screen_ captures the whole screen
 * as text so assertions can look for quoted labels. Official games come from the zip in streaming
 * assets, either unzipped by hand or through the world menu. Tests that enter a game finish with
 * QuitGame, so the game unregisters its triggers before the next test.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// 主菜单：设置、官方世界、游戏大厅与本地游戏文件、带存档开始游戏（都像启动程序那样用命令驱动）
/// </summary>
public class MenuTests : GameTest
{
    static string Screen_()
    {
        // Program.Show writes the screen into the writer. Labels appear as a name followed by
        // quoted text, which the tests search for.
        var o = new StringWriter();
        Program.Show(o);
        return o.ToString();
    }

    //把随游戏发布的官方游戏解压到游戏文件夹
    static void UnzipOfficialGames()
    {
        ZipTool.UnzipFile(File.ReadAllBytes(Application.streamingAssetsPath + "/GameFile.zip"), Data.GameFilePath);
    }

    //退回主菜单（游戏退出时注销触发器的事件）
    static void QuitGame()
    {
        Game.Quit();
        // Ten frames cover the scene change back to the main menu.
        StandIn.RunFrames(10);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SettingsKeepVolumesAndResolution()
    {
        Program.Start(NewFolder());
        Program.Run("call Canvas/UI_MainMenu OnClickSetButton");
        // The slider value is set first, then SetMusicVolume reads it, so the volume and its saved
        // preference both become 0.3.
        Program.Run("call Canvas/UI_SetMenu/musicSlider set_value 0.3");
        Program.Run("call Canvas/UI_SetMenu SetMusicVolume");
        Program.Run("select Canvas/UI_SetMenu/resolutionDropdown 1");
        Program.Run("call Canvas/UI_SetMenu SetGameResolution");
        Program.Run("call Canvas/UI_SetMenu Return");

        Assert.Equal(0.3f, MusicManager.GetInstance().MusicVolume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat(UI_SetMenu.MUSIC_SIZE_KEY));
        Assert.Equal(1600, Screen.width);
        // Dropdown option 1 must give a width of 1600 both on screen and in the stored resolution
        // data.
        Assert.Equal(1600, Data.GetResolutionData().width);
    }

    [Fact]
    public void KeySettingBindsThePressedKey()
    {
        Program.Start(NewFolder());
        Program.Run("call Canvas/UI_MainMenu OnClickSetButton");
        Program.Run("call Canvas/UI_SetMenu OnClickKeySet");
        // This clicks the first key row's button to start listening, so the next key pressed is
        // bound to that slot.
        Program.Run("click Canvas/UI_KeySetPanel/grid/UI_KeyCodeArraySetFrame/buttn");
        Program.Run("key UpArrow");
        Program.Run("call Canvas/UI_KeySetPanel Save");

        // The first slot is stored under "[Key]按键1", and its string begins with the bound key's
        // name followed by "|".
        Assert.StartsWith("UpArrow|", PlayerPrefs.GetString("[Key]按键1"));
    }

    //设置菜单在按键面板后面关闭：按一次交互键只点一次
    [Fact]
    public void KeyPanelConfirmsOnceAfterSettingsCloseBehindIt()
    {
        Program.Start(NewFolder());
        Program.Run("call Canvas/UI_MainMenu OnClickSetButton");
        Program.Run("call Canvas/UI_SetMenu OnClickKeySet");
        // The settings menu is closed while the key panel is still open on top of it.
        Program.Run("call Canvas/UI_SetMenu Return");
        UI_KeySetPanel ksp = Object.FindObjectOfType<UI_KeySetPanel>();
        UI_Node node = ksp.GetComponentsInChildren<UI_Node>().First(n => n.name == "buttn");
        // The key panel's navigation is put on its button, so the next key press acts on that
        // button.
        ksp.nm.SetCurrentNode(node);
        int clicks = 0;
        node.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => clicks++);
        Program.Run("key O");

        // The single O press must produce exactly one click.
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void ExtendedSettingsAreSaved()
    {
        Program.Start(NewFolder());
        Program.Run("call Canvas/UI_MainMenu OnClickSetButton");
        Program.Run("call Canvas/UI_SetMenu OnClickExtendedSet");
        Program.Run("click Canvas/UI_ObjectAttributesEditor/grid/UI_VarFrame/button");
        // Option 1 of the value panel sets the first extended setting. Saving writes it into
        // "[ESID]" as JSON, where openPM must be false.
        Program.Run("select Canvas/UI_VarValueSelectPanel/optionDD 1");
        Program.Run("click Canvas/UI_VarValueSelectPanel/okButton");
        Program.Run("click Canvas/UI_ObjectAttributesEditor/saveButton");

        Assert.Contains("\"openPM\":false", PlayerPrefs.GetString("[ESID]"));
    }

    [Fact]
    public void OfficialWorldsAreUnzippedAndOpen()
    {
        Program.Start(NewFolder());
        // Entering the game world unzips the official games. Three frames let the files and info
        // boxes appear.
        Program.Run("call Canvas/UI_MainMenu ToGameWorld");
        StandIn.RunFrames(3);

        Assert.True(File.Exists(Data.GameFilePath + "/官方/世界关卡/AG_World/GameInfoData.AG"));
        Assert.True(File.Exists(Data.GameFilePath + "/官方/新世界/AG_新世界/LevelDataArray.AG"));
        Assert.True(File.Exists(Data.GameFilePath + "/自定义挑战/AG_CP/OriginData.AG"));
        string screen = Screen_();
        Assert.Contains("nameText \"新世界\"", screen);
        Assert.Contains("nameText \"自定义挑战\"", screen);

        // Clicking the first info box loads "世界关卡" with a player unit within 30 frames.
        Program.Run("click Canvas/UI_GameInfoPanel/UI_GameInfoBox/button");
        StandIn.RunFrames(30);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("世界关卡", GameData.GetInstance().gid.name);
        Assert.NotNull(Unit.GetPlayerUnit());
        QuitGame();
    }

    [Fact]
    public void GameHallBrowsesLocalFoldersShowsDetailsAndDeletes()
    {
        Program.Start(NewFolder());
        UnzipOfficialGames();
        Program.Run("call Canvas/UI_MainMenu OnClickStartGameButton");
        Program.Run("call Canvas/UI_MainMenu/gh SelectGameFile");
        StandIn.RunFrames(3);
        // The file browser lists top-level folders first; the path is then opened one folder per
        // click.
        Assert.Contains("text \"官方\"", Screen_());

        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/官方/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/新世界/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/AG_新世界/button");
        string screen = Screen_();
        // An official game's name carries a colored "官方" tag.
        Assert.Contains("nameText \"新世界 - [<color=#FF0033>官方</color>]\"", screen);
        Assert.Contains("describeText \"走到出口\"", screen);

        Program.Run("click Canvas/UI_GameFileSelectPanel/deleteButton");
        // Deleting needs the confirmation; afterwards the folder is gone from disk and from the
        // screen.
        Program.Run("call Canvas/UI_Confirmed OnClickOKButton");
        Assert.False(Directory.Exists(Data.GameFilePath + "/官方/新世界/AG_新世界"));
        Assert.DoesNotContain("AG_新世界", Screen_());
    }

    [Fact]
    public void GameHallStartsAGameWithASaveSlot()
    {
        Program.Start(NewFolder());
        UnzipOfficialGames();
        Program.Run("call Canvas/UI_MainMenu OnClickStartGameButton");
        Program.Run("call Canvas/UI_MainMenu/gh SelectGameFile");
        StandIn.RunFrames(3);
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/自定义挑战/button");
        Program.Run("click Canvas/UI_GameFileSelectPanel/sp/grid/AG_CP/button");
        Program.Run("call Canvas/UI_GameFileSelectPanel OnClickSelectButton");
        // Choosing the game in the hall resets the mode dropdown to option 0.
        Assert.Contains("gameModeDD [0: 常规模式]", Screen_());

        Program.Run("call Canvas/UI_MainMenu/gh StartGame");
        // A game with saves asks for a save slot; the first box picked is slot 0, checked as
        // gameArchiveIndex.
        Assert.Contains("请选择存档", Screen_());
        Program.Run("click Canvas/UI_SelectBoxPanel/grid/UI_SelectBox");
        StandIn.RunFrames(30);

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("自定义挑战", GameData.GetInstance().gid.name);
        Assert.Equal(0, GameData.GetInstance().gameArchiveIndex);
        Assert.NotNull(Unit.GetPlayerUnit());
        QuitGame();
    }

    [Fact]
    public void SelectPanelPagesForwardToTheLastPage()
    {
        //选择框面板（如存档槽）一页十个：下一页翻到最后一页时显示最后十个
        Program.Start(NewFolder());
        UI_SelectBoxPanel panel = UI_SelectBoxPanel.Create("翻页");
        // Twenty-five items at ten per page make three pages.
        var boxes = Enumerable.Range(0, 25).Select(i => panel.Add("选项" + i)).ToList();
        StandIn.RunFrame();
        // The next-page control is found by its text among the panel's boxes.
        UI_SelectBox next = panel.GetComponentsInChildren<UI_SelectBox>().First(b => b.GetText() == "下一页");
        panel.OnSelect(next);
        // One step forward shows the second page, starting at item 10, and hides item 9.
        Assert.True(boxes[10].gameObject.activeSelf && !boxes[9].gameObject.activeSelf);
        panel.OnSelect(next);
        panel.OnSelect(next);
        // After three steps forward, item 24 is shown and item 16 is hidden.
        Assert.True(boxes[24].gameObject.activeSelf && !boxes[16].gameObject.activeSelf);
    }
}
