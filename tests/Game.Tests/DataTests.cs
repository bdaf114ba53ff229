/*
 * Tests how game data is stored and restored. CreateAndSaveGame builds a small game in the editor
 * and writes it as a folder of .AG files. Later tests read those files back in three ways: one by
 * one, by loading through the editor, and through GameData.Create. Other tests cover the resource
 * cap event, game files that hold the wrong type or no folder, old unit ids, and the editor's
 * override of the GameData instance.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 游戏数据、游戏文件、游戏资源
/// </summary>
public class DataTests : GameTest
{
    //新建游戏：两个关卡，初始关卡放一块砖和起点，然后保存
    static string CreateAndSaveGame()
    {
        // The two frames after CreateGame let the new game's data and initial level exist before
        // anything is added.
        OpenEditor().CreateGame();
        StandIn.RunFrames(2);
        GameData.GetInstance().gid.name = "数据测试";
        // The load test expects GetSize of this level to be (25, 17); the 25 matches x 21 plus
        // rightOffset 4.
        Level level2 = LevelManager.CreateLevel(new LevelData() { id = Tool.GetID(), name = "关卡2", x = 21, rightOffset = 4 });
        StandIn.RunFrames(2);
        // The order of placing matters. The save test expects the initial level's units in the
        // order Wall1, then Origin.
        PlaceUnitManager.CreatePlaceUnit("Wall1", new Vector3(1.28f, 0.64f, 0), LevelManager.GetInitLevel());
        PlaceUnitManager.CreatePlaceUnit("Origin", new Vector3(-1.92f, 0, 0), LevelManager.GetInitLevel());
        PlaceUnitManager.CreatePlaceUnit("Wall2", new Vector3(0, 2.56f, 0), level2);
        StandIn.RunFrame();
        GameEditor.SaveGame(null, null);
        // The returned path is the game's folder, as the saved GameInfoData gives it.
        return GameData.GetInstance().gid.GetFileFullPath();
    }

    [Fact]
    public void EditorCreateThenSaveWritesTheGameFolder()
    {
        string path = CreateAndSaveGame();

        string id = GameData.GetInstance().gid.id;
        // The folder name is "AG_" plus the game id, under GameFileSavePath. Each kind of data has
        // its own .AG file in that folder.
        Assert.Equal(Data.GameFileSavePath + "/AG_" + id, path);
        Assert.True(File.Exists(path + "/GameInfoData.AG"));
        Assert.Equal("数据测试", GameEditor.GameFileToData<GameInfoData>(path).name);
        // GameFileToData takes either a full folder path or a parent folder and a folder name.
        // Here the level list is read with the second form.
        LevelData[] lds = GameEditor.GameFileToData<LevelDataArray>(Data.GameFileSavePath, "AG_" + id).ldArray;
        Assert.Equal(new[] { "关卡1", "关卡2" }, lds.Select(l => l.name));
        Assert.Equal(new[] { "Wall1", "Origin" }, lds[0].puda.pudArray.Select(p => p.type));
        Assert.Equal("Wall2", lds[1].puda.pudArray.Single().type);
        // The start position is kept in its own OriginData file. It is checked against the spot
        // where the Origin unit was placed.
        Assert.Equal(new Vector2(-1.92f, 0), GameEditor.GameFileToData<OriginData>(path).originPos.ToVector2());

        //没有信息文件的游戏文件夹是错误，不抛异常
        File.Delete(path + "/GameInfoData.AG");
        // A folder without its info file gives a GameInfo whose IsError() is true.
        Assert.True(GameInfo.Create(path).IsError());
    }

    [Fact]
    public void LoadingTheFolderGivesBackNamesSizesAndPositions()
    {
        string path = CreateAndSaveGame();

        // A fresh empty game is made first, so nothing left over from the save can pass for loaded
        // data.
        GameEditor.GetInstance().CreateGame();
        StandIn.RunFrames(2);
        GameEditor.GetInstance().LoadGame(Path.GetDirectoryName(path), Path.GetFileName(path));
        StandIn.RunFrames(3);

        GameData gd = GameData.GetInstance();
        Assert.Equal("数据测试", gd.gid.name);
        Assert.Equal(path, gd.gid.GetFileFullPath());
        Level level2 = LevelManager.GetLevel_Name("关卡2");
        // The added level is found by name, and its stored x and rightOffset come back as this
        // size.
        Assert.Equal(new Vector2(25, 17), level2.ld.GetSize());
        Assert.Equal(2, LevelManager.GetAllLevel().Length);
        //初始关卡的单位回到原来的位置
        PlaceUnit wall = PlaceUnitManager.GetPlaceUnit_Type("Wall1");
        Assert.Equal(new Vector2(1.28f, 0.64f), (Vector2)wall.transform.position);
        // The loaded wall belongs to the initial level again, not just to some level.
        Assert.Same(LevelManager.GetInitLevel(), wall.GetLevel());
        Assert.Equal(new Vector2(-1.92f, 0), PlaceUnitManager.GetPlaceUnit_Type("Origin").pud.pos.ToVector2());
        // The wall in the second level is checked through that level's LevelData, not through a
        // placed object.
        Assert.Equal(new Vector2(0, 2.56f), level2.ld.puda.pudArray.Single().pos.ToVector2());
    }

    [Fact]
    public void CreateAndLoadDataOfASavedGameEndsLoading()
    {
        string path = CreateAndSaveGame();

        // GameData.Create with a path also makes the new object the current instance.
        GameData gd = GameData.Create(path);
        Assert.Same(gd, GameData.GetInstance());
        bool loadEnd = false;
        // The handler is added before LoadData, so the end event cannot fire before anyone is
        // listening.
        gd.E_OnLoadAllDataEnd += () => loadEnd = true;
        gd.LoadData(false);
        StandIn.RunFrames(3);
        Assert.True(loadEnd);
        Assert.NotNull(gd.uda.GetUnitData("Wall1"));
        Assert.Equal(2, gd.lda.ldArray.Length);
    }

    [Fact]
    public void AddingGoldUpToItsMaxRaisesReachMaxOnce()
    {
        Start();
        // The cap is 10. Adding 6 gives 6 with no event. The next 6 would give 12, so the value
        // stops at 10 and the event fires once, with triggerResourceData set to this resource. One
        // more point at the cap does not fire it again.
        GameResourceData gold = new GameResourceData() { name = "Gold", maxValue = 10 };
        GameResourceManager.AddResourceData(gold);
        int count = 0;
        GameResourceData trigger = null;
        GameResourceManager.D_OnGameResourceReachMax onMax = () => { count++; trigger = GameResourceManager.triggerResourceData; };
        GameResourceManager.E_OnGameResourceReachMax += onMax;
        // The event is static, so the handler is removed in finally; otherwise it would stay
        // attached after this test, even if an assert failed.
        try
        {
            GameResourceManager.AddResource("Gold", 6);
            Assert.Equal(0, count);
            GameResourceManager.AddResource("Gold", 6);
            Assert.Equal(1, count);
            Assert.Same(gold, trigger);
            Assert.Equal(10, gold.value);
            GameResourceManager.AddResource("Gold", 1);
            Assert.Equal(1, count);
        }
        finally
        {
            GameResourceManager.E_OnGameResourceReachMax -= onMax;
        }
    }

    [Fact]
    public void GameFileOfAnotherTypeOrMissingFolderReadsAsNull()
    {
        Start();
        string path = Data.GameFilePath + "/AG_Broken";
        Directory.CreateDirectory(path);
        // The file has the GameInfoData name, but its JsonData says its type is LevelData, so
        // reading it as GameInfoData gives null. A folder that does not exist also gives null, and
        // neither case throws.
        File.WriteAllText(path + "/GameInfoData.AG", XJson.ToJson(new JsonData() { type = "LevelData", json = "{}" }));
        Assert.Null(GameEditor.GameFileToData<GameInfoData>(path));
        Assert.Null(GameEditor.GameFileToGameData(Data.GameFilePath + "/AG_Nothing"));
    }

    [Fact]
    public void OldUnitIdsAndTemporaryGameDataResolve()
    {
        Start();
        GameData gd = GameData.Create();
        GameData.SetInstance(gd);
        gd.LoadData(false);
        // The lower-case id "treasureBox" still finds the TreasureBox data. An unknown id gives a
        // data object whose type is "Null", not a null reference.
        Assert.Equal("TreasureBox", gd.uda.GetUnitData("treasureBox").type);
        Assert.Equal("Null", gd.uda.GetUnitData("NoSuchUnit").type);

        GameData ed = GameData.Create();
        // While an editor instance is set, GetInstance returns it. Setting it back to null returns
        // the normal instance again.
        GameData.SetInstance_ED(ed);
        Assert.Same(ed, GameData.GetInstance());
        GameData.SetInstance_ED(null);
        Assert.Same(gd, GameData.GetInstance());
    }
}
