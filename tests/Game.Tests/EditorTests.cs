/*
 * Tests the game editor from end to end. Some steps call its panels directly; others use host
 * command lines passed to Program.Run, such as click, type, call, select, link, mouse, hold,
 * release, key and frames. Paths in those lines name objects in the scene, and [n] picks the nth
 * object of that name. "frames N" lines give the UI time to react between steps. The asserts then
 * look at GameData, the level and unit lists, the active scene, or the .AG files written to
 * GameFileSavePath.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// 编辑器：新建游戏、关卡、放置单位、数据浏览器、图片与动画、触发器、游戏信息与属性、保存与读取、测试并返回
/// </summary>
public class EditorTests : GameTest
{
    //主机命令，与 README 中的相同
    static void Run(params string[] lines)
    {
        // Lines run one at a time, in the order given.
        foreach (string line in lines) Program.Run(line);
    }

    //在放置面板中选择单位，然后在屏幕中心点击放置
    static void PlaceWithPalette(UI_GameEditor ge, string type)
    {
        // The category is chosen first and then the unit, the same order a user clicks them.
        UnitData ud = GameData.GetInstance().uda.GetUnitData(type);
        ge.pop.classifySP.Select(ud.classify);
        ge.pop.unitSP.Select((object)ud);
        // The mouse rests at the screen centre for one frame before it is pressed. It is held for
        // two frames and then released, and two more frames let the placement finish.
        StandIn.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        StandIn.RunFrame();
        StandIn.PressMouse(0);
        StandIn.RunFrames(2);
        StandIn.ReleaseMouse(0);
        StandIn.RunFrames(2);
        // This keeps later mouse input from placing more units.
        ge.pop.unitSP.Select((object)ud);//取消选择
        StandIn.RunFrame();
    }

    static int CountUnits(string type)
    {
        // Units are counted over every level's puList, so a unit in any level counts. A level's
        // units are counted only once they are in its puList, which is why some tests select a
        // level before counting.
        return LevelManager.GetAllLevel().Sum(l => l.puList.Count(pu => pu.UD.type == type));
    }

    [Fact]
    public void EditorCreatesSavesAndLoadsAGame()
    {
        UI_GameEditor ge = OpenEditor();

        //新建游戏
        ge.CreateGame();
        StandIn.RunFrames(2);
        // The level count is read from the new game, not taken as fixed.
        int levelCount = LevelManager.GetAllLevel().Length;

        //添加关卡并修改大小
        ge.le.CreateLevel();
        StandIn.RunFrames(2);
        // The added level is the last one in the list.
        Level level = LevelManager.GetAllLevel().Last();
        Assert.Equal(levelCount + 1, LevelManager.GetAllLevel().Length);
        // The level is chosen in the level list. Then 41 is typed into its x field, and InputEnd
        // writes it to level.ld.x right away, with no frame needed.
        ge.le.sp.Select(level.ld.name);
        ge.le.lap.xInputField.text = "41";
        ge.le.lap.InputEnd(ge.le.lap.xInputField);
        Assert.Equal(41, level.ld.x);

        //用放置面板放置一块砖和玩家起点（起点在初始关卡）
        PlaceWithPalette(ge, "Wall1");
        // Wall1 went into the added level. Switching back puts Origin in the initial level.
        LevelManager.SelectLevel(LevelManager.GetInitLevel());
        PlaceWithPalette(ge, "Origin");
        Assert.Equal(1, CountUnits("Wall1"));
        Assert.Equal(1, CountUnits("Origin"));

        //数据编辑器中添加触发器，用函数选择器给它一个动作
        ge.oe.sp.Select("触发器");
        StandIn.RunFrames(2);
        var osp = ge.oe.osp.currentOsp;
        // Right-click the root node and choose add in the small menu. The new trigger is then the
        // last one in tdArray.
        osp.rootNode.OnRightClick();
        UnityEngine.Object.FindObjectOfType<UI_MiniSelectPanel>().Select(UI_ObjectSelectPanel_Root.RCB_ADD);
        TriggerData td = GameData.GetInstance().tda.tdArray.Last();
        // Clicking the new trigger's node opens it in the trigger editor, where its "动作" node is
        // double-clicked to open the function editor.
        osp.rootNode.Find((object)td).OnClick();
        StandIn.RunFrames(2);
        var fae = ge.tool.te.GetComponentInChildren<UI_FunctionArrayEditor_New>();
        fae.rootNode.list.Single(n => n.GetText() == "动作").OnDoubleClick();
        StandIn.RunFrames(2);
        var fe = UnityEngine.Object.FindObjectOfType<UI_FunctionEditor>();
        // The function is picked by the end of its option text. Setting value does not run
        // OnSelectFunctionEnd here, so that is called by hand with the same index before
        // confirming.
        int index = fe.functionSelectFrame.options.FindIndex(o => o.text.EndsWith("停止计时"));
        fe.functionSelectFrame.value = index;
        fe.OnSelectFunctionEnd(index);
        fe.OnClickYesButton();
        Assert.Equal("StopTiming", td.actionData.fdArray.Single().name);

        //以名字保存
        ge.sgp.Open();
        ge.sgp.nameIF.text = "编辑器测试";
        ge.sgp.Save();
        StandIn.RunFrames(3);
        Assert.True(System.IO.Directory.Exists(Data.GameFileSavePath + "/AG_编辑器测试"));

        //新建一个空游戏后读取保存的游戏
        ge.CreateGame();
        StandIn.RunFrames(2);
        // Zero walls here shows the empty game really cleared the units before the load.
        Assert.Equal(0, CountUnits("Wall1"));
        GameEditor.GetInstance().LoadGame(Data.GameFileSavePath, "AG_编辑器测试");
        StandIn.RunFrames(3);
        Assert.Equal(levelCount + 1, LevelManager.GetAllLevel().Length);
        // Loading makes new Level objects, so the level is looked up again by its saved name.
        Assert.Equal(41, LevelManager.GetLevel_Name(level.ld.name).ld.x);
        // The wall was placed in this level, so the level is selected before counting.
        LevelManager.SelectLevel(LevelManager.GetLevel_Name(level.ld.name));
        StandIn.RunFrames(2);
        Assert.Equal(1, CountUnits("Wall1"));
        Assert.Equal(1, CountUnits("Origin"));
        Assert.Equal("StopTiming", GameData.GetInstance().tda.tdArray.Last().actionData.fdArray.Single().name);
    }

    [Fact]
    public void AddLevelGivesNewLevelItsOwnData()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(2);
        Level a = LevelManager.CreateLevel("关卡", null);
        // A second level with the same name is named with "_2" added and gets its own id.
        Level b = LevelManager.CreateLevel("关卡", null);
        Assert.NotNull(a.ld.id);
        Assert.NotEqual(a.ld.id, b.ld.id);
        Assert.Equal("关卡_2", b.ld.name);
    }

    [Fact]
    public void AttributesEditorWritesFieldsBack()
    {
        OpenEditor();
        var ld = new LevelData();
        var oada = new ObjectAttributesDataArray();
        UI_ObjectAttributesEditor oae = UI_ObjectAttributesEditor.Create();
        // valueSave is set before Add, and the edit below is checked both on ld and on oada.
        oae.valueSave = true;
        oae.Add(ld, oada);
        // Add makes one UI_VarFrame for each public instance field of LevelData.
        Assert.Equal(typeof(LevelData).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Length, oae.GetComponentsInChildren<UI_VarFrame>().Length);
        //在值选择面板中输入新的值
        UI_VarFrame vf = oae.GetComponentsInChildren<UI_VarFrame>().Single(f => f.vd.name == "x");
        // Clicking the x frame opens a value panel. Typing 41 and pressing yes writes it straight
        // to ld.x and also records it in oada.
        vf.OnClick();
        var vvsp = UnityEngine.Object.FindObjectOfType<UI_VarValueSelectPanel>();
        vvsp.valueIF.text = "41";
        vvsp.OnClickYes();
        Assert.Equal(41, ld.x);
        //记录的属性再写到另一个关卡数据上
        var ld2 = new LevelData();
        // The recorded attribute is written onto a second LevelData.
        oada.SetObjectAttributes(ld2);
        Assert.Equal(41, ld2.x);
    }

    [Fact]
    public void InternalDataCannotBeDeletedFromBrowser()
    {
        UI_GameEditor ge = OpenEditor();
        ge.CreateGame();
        StandIn.RunFrames(3);
        var osp = ge.oe.osp.currentOsp;
        UnitData ud = GameData.GetInstance().uda.GetUnitData("Wall1");
        osp.rootNode.Find((object)ud).OnRightClick();
        // Delete is chosen on the built-in Wall1 entry, but both its node and the same UnitData
        // object are still there afterwards.
        UnityEngine.Object.FindObjectOfType<UI_MiniSelectPanel>().Select(UI_ObjectSelectPanel_Root.RCB_DELETE);
        Assert.NotNull(osp.rootNode.Find((object)ud));
        Assert.Same(ud, GameData.GetInstance().uda.GetUnitData("Wall1"));
    }

    [Fact]
    public void DataBrowserClonesAUnitASpriteAndAnAnimationAndTheGameIconUsesTheSprite()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        // folder is the path to the nodes of the open category in the data browser, and [n] is the
        // nth node. A copy made with 复制 gets "_2" added to its name, as the checks below show.
        string folder = "Canvas/UI_GameEditor/oe/osp/rootNodeRt(Clone)/UI_ButtonNode/array/UI_ButtonNode/array/";
        Run("click Canvas/UI_GameEditor/oe/sp/grid/单位/button", "frames 3",
            "call " + folder + "UI_ButtonNode[0] OnRightClick", "frames 2", "click Canvas/UI_MiniSelectPanel/grid/复制/button", "frames 10",
            "click Canvas/UI_GameEditor/oe/sp/grid/图片/button", "frames 3", "type Canvas/UI_GameEditor/oe/osp/findIF ARROW");
        Assert.Equal("Arrow", UI_GameEditor.GetInstance().oe.se.nameIF.text);//搜索不分大小写：找到并打开图片 Arrow
        // The sprite at index 2 is copied; the Arrow_2 check shows that it is Arrow. The animation
        // at index 1 gives Gold_2.
        Run("call " + folder + "UI_ButtonNode[2] OnRightClick", "frames 2", "click Canvas/UI_MiniSelectPanel/grid/复制/button", "frames 10",
            "click Canvas/UI_GameEditor/oe/sp/grid/动画/button", "frames 3",
            "call " + folder + "UI_ButtonNode[1] OnRightClick", "frames 2", "click Canvas/UI_MiniSelectPanel/grid/复制/button", "frames 10");
        Assert.Contains(GameData.GetInstance().uda.GetAllDataArray<UnitData>(), d => d.name == "墙1_2");
        SpriteData sd = GameData.GetInstance().spda.GetAllDataArray<SpriteData>().Single(d => d.name == "Arrow_2");
        Assert.Contains(GameData.GetInstance().ada.adArray, d => d.name == "Gold_2");

        //游戏图标：在图片面板中选复制的图片
        Run("call Canvas/UI_GameEditor/gi OnClickIconImage", "frames 2");
        // The game icon is chosen from the sprite panel, and the asserts check that iconPath holds
        // the chosen sprite's id, not its name.
        UnityEngine.Object.FindObjectOfType<UI_SpritePanel>().GetComponentsInChildren<UI_SpriteFrame>().Single(f => f.sd == sd).OnClick();
        Assert.Equal(sd.id, GameData.GetInstance().egid.iconPath);
    }

    [Fact]
    public void GameInfoAndAttributesAreWrittenToTheGameData()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        // The game name is typed, then OnInputEnd is called with the field's path as its argument.
        // The difficulty dropdown is set to 2, which leaves a non-null gid.gd. The first attribute
        // frame takes -20, which ends up as Gatd.gravity.
        Run("click Canvas/UI_GameEditor/tool/sp/grid/游戏信息/button",
            "type Canvas/UI_GameEditor/gi/gameNameIF 编辑器世界", "call Canvas/UI_GameEditor/gi OnInputEnd Canvas/UI_GameEditor/gi/gameNameIF",
            "select Canvas/UI_GameEditor/gi/gameDifficultyDropdown 2",
            "click Canvas/UI_GameEditor/tool/sp/grid/游戏属性/button", "frames 3",
            "click Canvas/UI_GameEditor/oae/grid/UI_VarFrame[0]/button", "frames 3",
            "type Canvas/UI_GameEditor/canHideTransfrom/UI_VarValueSelectPanel/valueIF -20",
            "click Canvas/UI_GameEditor/canHideTransfrom/UI_VarValueSelectPanel/okButton");
        Assert.Equal("编辑器世界", GameData.GetInstance().gid.name);
        Assert.NotNull(GameData.GetInstance().gid.gd);
        Assert.Equal(-20f, GameData.GetInstance().Gatd.gravity);
    }

    [Fact]
    public void TestButtonPlaysTheGameAndReturnsToTheEditor()
    {
        UI_GameEditor ge = OpenEditor();
        ge.CreateGame();
        StandIn.RunFrames(3);
        PlaceWithPalette(ge, "Origin");
        // This level is made through the manager and is never opened in the editor, so its wall is
        // only in its LevelData.
        PlaceUnitManager.CreatePlaceUnit("Wall1", Vector3.zero, LevelManager.CreateLevel(new LevelData() { id = Tool.GetID(), name = "关卡2" }));
        // Thirty frames let the Game scene load in Test mode and the default triggers create the
        // player.
        Run("call Canvas/UI_GameEditor TestGame", "frames 30");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(GameLoadInfo.GameLoadMode.Test, Game.gli.loadMode);
        Assert.NotNull(Unit.GetPlayerUnit());//新游戏的默认触发器创建了玩家

        UI_Menu.Create().ReturnToEditor();//暂停菜单的“返回编辑器”（主机中按 Escape 打开菜单）
        StandIn.RunFrames(10);
        Assert.Equal("GameEditor_", SceneManager.GetActiveScene().name);
        // After going back, the editor scene is active again and the Origin placed before the test
        // is still there.
        Assert.Equal(1, CountUnits("Origin"));

        //再保存：没打开过的关卡保留它的单位
        Run("call Canvas/UI_GameEditor SaveGame False", "frames 2");
        LevelManager.SelectLevel(LevelManager.GetLevel_Name("关卡2"));
        StandIn.RunFrames(2);
        Assert.Equal(1, CountUnits("Wall1"));

        //从上次存档测试：不算作上传前的通关
        Run("call Canvas/UI_GameEditor TestGame_CT", "frames 30");
        Assert.Null(UI_GameEditor.uploadGameID);
    }

    [Fact]
    public void AnImportedPictureAndAnAnimationMadeFromItAreSavedInTheGameFiles()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        // The bytes written are a small PNG; its width of 4 is checked below.
        string png = Path.Combine(NewFolder(), "pic.png");//4*2 的 PNG
        File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAYAAAB/qH1jAAAAEklEQVR4nGP4z8DwHxkzoAsAAA8hD/EEN8afAAAAAElFTkSuQmCC"));
        string tree = "Canvas/UI_GameEditor/oe/osp/rootNodeRt(Clone)/UI_ButtonNode";
        //图片：添加，单击后在图片编辑器中改名并导入（file:// 路径）
        Run("click Canvas/UI_GameEditor/tool/sp/grid/数据编辑器/button", "click Canvas/UI_GameEditor/oe/sp/grid/图片/button", "frames 3",
            "call " + tree + " OnRightClick", "frames 2", "click Canvas/UI_MiniSelectPanel/grid/添加/button", "frames 10",
            "call " + tree + "/array/UI_ButtonNode[1] OnClick", "type Canvas/UI_GameEditor/oe/se/nameIF 我的图片",
            "call Canvas/UI_GameEditor/oe/se SetSprite", "type Canvas/UI_AddResourcePanel/URLInputField file://" + png,
            "call Canvas/UI_AddResourcePanel URLLoad", "frames 2");
        SpriteData sd = GameData.GetInstance().spda.GetAllDataArray<SpriteData>().Single(d => d.name == "我的图片");
        Assert.Equal(4, sd.width);
        Run("call Canvas/UI_GameEditor/gi OnClickIconImage", "frames 2");//先用图片面板选游戏图标
        UnityEngine.Object.FindObjectOfType<UI_SpritePanel>().GetComponentsInChildren<UI_SpriteFrame>().Single(f => f.sd == sd).OnClick();
        //动画：添加，单击后在动画编辑器中添加一个动画，用图片面板选它的帧
        Run("click Canvas/UI_GameEditor/oe/sp/grid/动画/button", "frames 3",
            "call " + tree + " OnRightClick", "frames 2", "click Canvas/UI_MiniSelectPanel/grid/添加/button", "frames 10",
            "call " + tree + "/array/UI_ButtonNode[1] OnClick", "click Canvas/UI_GameEditor/oe/ae/addButton", "frames 2",
            "click Canvas/UI_GameEditor/oe/ae/grid/UI_AnimationFrame/editPanel/UI_EditFrame/button", "frames 2");
        UnityEngine.Object.FindObjectOfType<UI_SpritePanel>().GetComponentsInChildren<UI_SpriteFrame>().Single(f => f.sd == sd).OnClick();
        // After saving under "图片世界", the sprite name is found in the sprite file. The animation
        // file stores its data as a JSON string inside JSON, so the frame list holding the sprite
        // id shows up with escaped quotes.
        Run("call Canvas/UI_GameEditor/canHideTransfrom/UI_SpritePanel AddSprite",
            "call Canvas/UI_GameEditor/sgp Open", "type Canvas/UI_GameEditor/sgp/nameIF 图片世界", "click Canvas/UI_GameEditor/sgp/saveButton", "frames 3");
        string dir = Data.GameFileSavePath + "/AG_图片世界/";
        Assert.Contains("我的图片", File.ReadAllText(dir + "SpriteDataArray.AG"));
        Assert.Contains("[\\\"" + sd.id + "\\\"]", File.ReadAllText(dir + "AnimationDataArray.AG"));//Idle 的帧
    }

    //主机命令：在屏幕的一处按下鼠标，拖到另一处松开
    static void Drag(int x, int y, int x2, int y2)
    {
        // Press at one point, move to another, wait two frames and release. Giving the same point
        // twice makes it a click.
        Run("mouse " + x + " " + y, "hold Mouse0", "mouse " + x2 + " " + y2, "frames 2", "release Mouse0");
    }

    /// <summary>
    /// Clicking Wall1 in the unit palette selects it, and clicking it again unselects it.
    /// </summary>
    const string PALETTE = "click Canvas/UI_GameEditor/pop/unitSP/grid/墙1/button";
    /// <summary>
    /// Pop-up panels such as the value panel and the function editor are found under this object.
    /// </summary>
    const string PANEL = "Canvas/UI_GameEditor/canHideTransfrom/";
    /// <summary>
    /// The root node of the level list. Its children under array are the levels, so in
    /// GetComponentsInChildren index 0 is the root itself and index 1 is the first level.
    /// </summary>
    const string LEVELS = "Canvas/UI_GameEditor/lp/levelSelectPanel/UI_ButtonNode";

    [Fact]
    public void AfterALoadThroughTheFilePanelTheListsShowTheGameAndItsEditsAreSaved()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        GameData.GetInstance().egid.sdArray = new[] { new StarData() };//星级：编辑器中没有添加星级的地方
        // The game is saved once so the file panel has it, and fileName gives the folder name to
        // click there.
        Run("call Canvas/UI_GameEditor SaveGame False", "frames 2");
        string name = GameEditor.GetInstance().fileName;
        Run("call Canvas/UI_GameEditor CreateGame", "frames 2", "click Canvas/UI_GameEditor/tool/sp/grid/游戏信息/button",
            "call Canvas/UI_GameEditor LoadGame", "frames 3", "click Canvas/UI_GameFileSelectPanel/sp/grid/" + name + "/button",
            "call Canvas/UI_GameFileSelectPanel OnClickSelectButton", "frames 3");
        Assert.Equal("关卡1", UI_GameEditor.GetInstance().lp.GetComponentsInChildren<UI_ButtonNode>()[1].GetText());
        // A level is added from the root node's menu. 60 is typed into the time field of the
        // loaded star. After one more save, the file holds both edits, which shows that edits
        // after a load through the file panel go to that same folder.
        Run("call " + LEVELS + " OnRightClick", "click Canvas/UI_MiniSelectPanel/grid/添加/button", "frames 10",
            "type Canvas/UI_GameEditor/gi/starGrid/StarFrame/timeIF 60", "call Canvas/UI_GameEditor SaveGame False", "frames 2");
        GameData gd = GameEditor.GameFileToGameData(Data.GameFileSavePath + "/" + name);
        Assert.Equal(2, gd.lda.ldArray.Length);
        Assert.Equal(60f, gd.egid.sdArray[0].time);
    }

    [Fact]
    public void ARenamedLevelShowsItsNewNameInTheLevelList()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        // The first level is renamed through 设置关卡 and the level panel's name field. The list shows
        // the new name without any frames.
        Run("call " + LEVELS + "/array/UI_ButtonNode[0] OnRightClick", "click Canvas/UI_MiniSelectPanel/grid/设置关卡/button", "frames 10",
            "type Canvas/UI_GameEditor/lap/nameInputField 第一关", "call Canvas/UI_GameEditor/lap InputEnd Canvas/UI_GameEditor/lap/nameInputField");
        Assert.Equal("第一关", UI_GameEditor.GetInstance().lp.GetComponentsInChildren<UI_ButtonNode>()[1].GetText());
    }

    [Fact]
    public void TheEraserRemovesTheUnitUnderIt()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        // Choose the obstacle category, then Wall1, then place mode 0. A click at (500, 360)
        // places one wall; with the eraser chosen, a click at the same spot removes it.
        Run("click Canvas/UI_GameEditor/pop/classifySP/grid/障碍/button", PALETTE, "select Canvas/UI_GameEditor/pop/placeModeDD 0");
        Drag(500, 360, 500, 360);
        Assert.Equal(1, CountUnits("Wall1"));
        Run("click Canvas/UI_GameEditor/pu/sp/grid/橡皮擦/button");
        Drag(500, 360, 500, 360);
        Assert.Equal(0, CountUnits("Wall1"));
        Run(PALETTE);//取消选择
    }

    [Fact]
    public void MarqueeSelectedUnitsAreEditedInTheAttributeWindowAndByItsKeys()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        Run("click Canvas/UI_GameEditor/pop/classifySP/grid/障碍/button", PALETTE, "select Canvas/UI_GameEditor/pop/placeModeDD 0");
        // Two walls go in at x 500 and 580 with the same y. After the palette is unselected, a
        // drag from (400, 300) to (900, 450) boxes both and selects them.
        Drag(500, 360, 500, 360);
        Drag(580, 360, 580, 360);
        Run(PALETTE);
        Drag(400, 300, 900, 450);
        //属性窗口：第一个单位的默认方向角度，只记在它自己的属性数据中
        Run("click Canvas/UI_GameEditor/ap/puap/oae/grid/UI_VarFrame[12]/button", "type " + PANEL + "UI_VarValueSelectPanel/valueIF 90",
            "click " + PANEL + "UI_VarValueSelectPanel/okButton");
        var units = LevelManager.CurrentLevel.puList;
        UnitData ud = (UnitData)Tool.CopyOjbect(units[0].UD);
        units[0].pud.oada.SetObjectAttributes(ud);
        Assert.Equal(90f, ud.defDirectionAngle);
        Assert.Null(units[1].pud.oada);
        Assert.NotEqual(90f, GameData.GetInstance().uda.GetUnitData("Wall1").defDirectionAngle);//单位数据本身不变
        //按键作用于同一个选择
        Run("key B");
        // The B key flips the sprites of both selected units.
        Assert.True(units[0].pus.sr.flipX && units[1].pus.sr.flipX);
    }

    [Fact]
    public void YesRightAfterOpeningTheFunctionPickerAddsTheShownFunction()
    {
        OpenEditor().CreateGame();
        StandIn.RunFrames(3);
        // Open the trigger category and click the first trigger. Double-click the first node of
        // its function list, then press yes without choosing anything. E_GameStart is then index 1
        // of that trigger's event functions.
        Run("click Canvas/UI_GameEditor/tool/sp/grid/数据编辑器/button", "click Canvas/UI_GameEditor/oe/sp/grid/触发器/button", "frames 3",
            "call Canvas/UI_GameEditor/oe/osp/rootNodeRt(Clone)/UI_ButtonNode/array/UI_ButtonNode[0] OnClick",
            "call Canvas/UI_GameEditor/tool/te/functionArrayNodeRt/FunctionArrayEditor/UI_ButtonNode/array/UI_ButtonNode[0] OnDoubleClick",
            "call " + PANEL + "UI_FunctionEditor OnClickYesButton");
        Assert.Equal("E_GameStart", GameData.GetInstance().tda.tdArray[0].eventData.fdArray[1].name);
    }

    [Fact]
    public void AFunctionPickedForAParameterReturnsItsValue()
    {
        OpenEditor();
        FunctionData c = new FunctionData(FunctionManager.GetFunctionInfo("C", "ConditionFunction", "IntegerComparison"));
        // The commands that follow expect a UI_VarValueSelectPanel under PANEL after this call.
        c.varDataArray[0].Set();
        // The function button opens the function editor. It searches for the get-from-variable
        // function, and link opens a second value panel ([1]) for that function's first parameter,
        // where "hp" is typed. The variable is set only after the editor is closed, and Get still
        // returns 1, so the parameter reads hp when it is evaluated.
        Run("click " + PANEL + "UI_VarValueSelectPanel/functionButton", "frames 2",
            "type " + PANEL + "UI_FunctionEditor/searchInputField 从变量中获取", "link " + PANEL + "UI_FunctionEditor/valueText 0",
            "type " + PANEL + "UI_VarValueSelectPanel[1]/valueIF hp", "click " + PANEL + "UI_VarValueSelectPanel[1]/okButton",
            "call " + PANEL + "UI_FunctionEditor OnClickYesButton");
        VarManager.varDataDic["hp"] = 1;
        Assert.Equal(1, c.varDataArray[0].Get(false));
    }
}
