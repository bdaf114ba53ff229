/*
 * Creates, opens and saves the game being edited. A game is a folder with one file per part of
 * GameData. Each file is named after the part's type and holds that type name plus its JSON.
 * SaveGame's WriteGameFile calls and GameFileToGameData's reads must therefore name the same
 * parts. Opening a game rebuilds every level in the editor, then raises E_OnLoadGameEnd; saving
 * raises E_OnSaveGameEnd. The static fields outlive this object, which lets Awake reopen the same
 * game when the editor is entered again.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 游戏编辑器：创建、保存、加载游戏
/// 游戏保存为 AG_[ID] 文件夹，每部分数据是一个 "类型名.AG" 文件，内容是 JsonData 包装的 JSON
/// </summary>
public class GameEditor : MonoBehaviour
{
    private static GameEditor instance;

    /// <summary>
    /// 保存游戏结束
    /// </summary>
    public static event Data.D_Void E_OnSaveGameEnd;

    /// <summary>
    /// 加载（或创建）游戏结束
    /// </summary>
    public static event Data.D_Void E_OnLoadGameEnd;

    /// <summary>
    /// 为了测试游戏而保存
    /// </summary>
    public static bool isTestMode;

    /// <summary>
    /// 进入游戏场景时的游戏文件夹名（回到编辑器时重新加载）
    /// </summary>
    public static string loadFileName;

    /// <summary>
    /// 放置单位的深度
    /// </summary>
    public static float Depth;

    /// <summary>
    /// 测试游戏时使用的关卡和位置
    /// </summary>
    public static string useLevelId;
    public static Vector2 usePos = Data.NullVector2;

    /// <summary>
    /// 当前编辑的游戏文件夹名
    /// </summary>
    public string fileName;

    private RectangularMarqueeTool rmt_;

    /// <summary>
    /// 矩形选框工具
    /// </summary>
    public RectangularMarqueeTool rmt
    {
        get
        {
            // The selection tool is created under this object on first use.
            if (rmt_ == null)
            {
                rmt_ = OBJ.Create("Editor/RectangularMarqueeTool", transform).GetComponent<RectangularMarqueeTool>();
            }
            return rmt_;
        }
    }

    public static GameEditor GetInstance()
    {
        // Adding the component runs Awake at once, which sets instance and opens a game.
        if (instance == null)
        {
            instance = new GameObject("GameEditor").AddComponent<GameEditor>();
        }
        return instance;
    }

    void Awake()
    {
        instance = this;

        //进入编辑器：重新加载测试前的游戏，或者新建游戏
        GameData gd = GameData.GetInstance();
        // Reopens the game from disk when game data is loaded, loadFileName is set and the game
        // has a file path. Creates a new game when there is no data. Otherwise opens the in-memory
        // game without reading any files.
        if (gd != null && !gd.IsNullData() && loadFileName != null && gd.gid.GetFilePath() != null)
        {
            LoadGame(gd.gid.GetFilePath(), loadFileName);
        }
        else if (gd == null || gd.IsNullData())
        {
            CreateGame();
        }
        else
        {
            gd.LoadData(false);
            OpenGameData(gd);
        }
    }

    /// <summary>
    /// 创建一个新的游戏
    /// </summary>
    public void CreateGame()
    {
        GameData gd = GameData.Create();
        GameData.SetInstance(gd);
        gd.LoadData(false);

        LevelData ld = new LevelData();
        ld.id = Tool.GetID();
        ld.name = "关卡1";
        // The first level is marked as the starting level, which OpenGameData then selects.
        ld.isInit = true;
        gd.lda.Add(ld);

        //默认触发器：游戏开始时为所有玩家创建角色
        TriggerData td = new TriggerData();
        td.name = "初始化";
        td.eventData.Set(new FunctionData(FunctionManager.GetFunctionInfo("E", "Game", "E_GameStart")) { type = "E" });
        td.actionData.Set(new FunctionData(FunctionManager.GetFunctionInfo("A", "SystemFunction", "CreatePlayerUnit")) { type = "A" });
        gd.tda.Add(td);

        // There is no file name yet, so the first save names the folder after the game ID.
        fileName = null;
        loadFileName = null;
        OpenGameData(gd);
    }

    /// <summary>
    /// 加载游戏
    /// </summary>
    /// <param name="path">游戏文件夹所在的文件夹</param>
    /// <param name="name">游戏文件夹名</param>
    public void LoadGame(string path, string name)
    {
        GameData gd = GameFileToGameData(path + "/" + name);
        // Nothing changes when the folder has no game info file.
        if (gd == null)
        {
            UI_InfoBox.Create("无法加载游戏！", "游戏文件不完整！");
            return;
        }
        GameData.SetInstance_ED(null);//读取的游戏成为唯一的当前游戏（不再使用游戏文件浏览器的临时游戏数据）
        GameData.SetInstance(gd);
        gd.LoadData(false);

        fileName = name;
        loadFileName = name;
        OpenGameData(gd);
    }

    //在编辑器中创建游戏的关卡
    void OpenGameData(GameData gd)
    {
        LevelManager.Delete();
        LevelData[] lds = gd.lda.ldArray;
        for (int i = 0; i < lds.Length; i++)
        {
            LevelManager.CreateLevel(lds[i]);
        }
        Level level = LevelManager.GetInitLevel();
        // Without a starting level, the first level is selected.
        if (level != null)
        {
            LevelManager.SelectLevel(level);
        }
        else
        {
            LevelManager.SelectLevel_Index(0);
        }

        if (E_OnLoadGameEnd != null)
        {
            E_OnLoadGameEnd();
        }
    }

    /// <summary>
    /// 保存当前的游戏
    /// </summary>
    /// <param name="name">游戏文件夹名（为空时使用 AG_[ID]）</param>
    /// <param name="path">保存到的文件夹（为空时使用游戏原来的位置，或者游戏文件夹）</param>
    public static void SaveGame(string name, string path)
    {
        GameData gd = GameData.GetInstance();
        if (path == null)
        {
            path = gd.gid.GetFilePath() != null ? gd.gid.GetFilePath() : Data.GameFileSavePath;
        }

        //记录关卡和放置的单位
        Level[] levels = LevelManager.GetAllLevel();
        // With no levels loaded, the stored level and origin data stay as they were.
        if (levels.Length > 0)
        {
            for (int i = 0; i < levels.Length; i++)
            {
                //还没打开过的关卡（放置单位没创建）保留读取的单位
                if (levels[i].IsCreateEnd || levels[i].puList.Count > 0)
                    levels[i].ld.puda = PlaceUnitDataArray.Create(levels[i]);
            }
            LevelDataArray.Set();

            //起点
            PlaceUnit origin = PlaceUnitManager.GetPlaceUnit_Type("Origin");
            if (origin != null)
            {
                gd.od.originPos = VectorData.Create(origin.transform.position);
            }
        }

        // A missing extended ID gets a new GUID, and a missing game ID copies it.
        if (gd.egid.id == null)
        {
            gd.egid.id = Tool.GetGuid("N");
        }
        if (gd.gid.id == null)
        {
            gd.gid.id = gd.egid.id;
        }
        if (name == null)
        {
            // The default folder name is the file prefix followed by the game ID.
            name = Data.GameFilePrefix + gd.gid.id;
        }
        if (gd.gid.user == null)
        {
            gd.gid.user = User.GetUserID();
        }
        // The version goes up on every save, including test saves.
        gd.gid.ver++;
        gd.gid.gVer = Data.GetGameVer();

        string fullPath = path + "/" + name;
        Directory.CreateDirectory(fullPath);
        // T is taken from each field's declared type, which names the file. Each write overwrites
        // only that file, so other files already in the folder are kept.
        WriteGameFile(fullPath, gd.gid);
        WriteGameFile(fullPath, gd.egid);
        WriteGameFile(fullPath, gd.Gatd);
        WriteGameFile(fullPath, gd.od);
        WriteGameFile(fullPath, gd.lda);
        WriteGameFile(fullPath, gd.uda);
        WriteGameFile(fullPath, gd.sda);
        WriteGameFile(fullPath, gd.spda);
        WriteGameFile(fullPath, gd.ida);
        WriteGameFile(fullPath, gd.ada);
        WriteGameFile(fullPath, gd.gbda);
        WriteGameFile(fullPath, gd.tda);
        WriteGameFile(fullPath, gd.aada);

        // Path and name are set on the game info after its file has been written.
        gd.gid.SetFilePath(path);
        gd.gid.SetFileName(name);
        GetInstance().fileName = name;

        if (!isTestMode)
        {
            UI_Aikesi.Instance.AddTextContent("保存成功！", 2);
        }
        // Test mode covers a single save: only that save skips the success message.
        isTestMode = false;

        if (E_OnSaveGameEnd != null)
        {
            E_OnSaveGameEnd();
        }
    }

    //写入一个数据文件
    static void WriteGameFile<T>(string fullPath, T data)
    {
        JsonData jd = new JsonData();
        // The type name is stored so that reading can reject a file holding another type.
        jd.type = typeof(T).Name;
        jd.json = XJson.ToJson(data);
        File.WriteAllText(GetGameFilePath<T>(fullPath), XJson.ToJson(jd));
    }

    //数据文件的路径
    static string GetGameFilePath<T>(string fullPath)
    {
        return fullPath + "/" + typeof(T).Name + Data.GameFileSuffix;
    }

    /// <summary>
    /// 读取游戏文件夹中的一部分数据
    /// </summary>
    /// <param name="path">游戏文件夹（name 为空时）或者游戏文件夹所在的文件夹</param>
    /// <param name="name">游戏文件夹名</param>
    public static T GameFileToData<T>(string path, string name = null)
    {
        // With name null, path is the game folder itself.
        string fullPath = name == null ? path : path + "/" + name;
        string filePath = GetGameFilePath<T>(fullPath);
        // A missing file, a type mismatch or a parse error all give default(T). Only the parse
        // error is logged.
        if (!File.Exists(filePath))
        {
            return default(T);
        }
        try
        {
            JsonData jd = XJson.ToObject<JsonData>(File.ReadAllText(filePath));
            if (jd == null || jd.type != typeof(T).Name)
            {
                return default(T);
            }
            return JsonToData<T>(jd.json);
        }
        catch (System.Exception e)
        {
            Debug.LogError("读取游戏文件发生错误！" + filePath + "\n" + e.Message);
            return default(T);
        }
    }

    /// <summary>
    /// JSON 转为数据
    /// </summary>
    public static T JsonToData<T>(string json)
    {
        return XJson.ToObject<T>(json);
    }

    /// <summary>
    /// 读取整个游戏文件夹（没有游戏信息时为空）
    /// </summary>
    public static GameData GameFileToGameData(string fullPath)
    {
        GameInfoData gid = GameFileToData<GameInfoData>(fullPath);
        // Only the game info file is required. Each other part that is missing or unreadable comes
        // back as default and is passed to Init as it is.
        if (gid == null)
        {
            return null;
        }
        gid.SetFileFullPath_New(fullPath);

        GameData gd = new GameData();
        gd.gid = gid;
        gd.egid = GameFileToData<ExtendedGameInfoData>(fullPath);
        gd.Gatd = GameFileToData<GameAttributeData>(fullPath);
        gd.od = GameFileToData<OriginData>(fullPath);
        gd.lda = GameFileToData<LevelDataArray>(fullPath);
        gd.uda = GameFileToData<UnitDataArray>(fullPath);
        gd.sda = GameFileToData<SkillDataArray>(fullPath);
        gd.spda = GameFileToData<SpriteDataArray>(fullPath);
        gd.ida = GameFileToData<ItemDataArray>(fullPath);
        gd.ada = GameFileToData<AnimationDataArray>(fullPath);
        gd.gbda = GameFileToData<GameBackgroundDataArray>(fullPath);
        gd.tda = GameFileToData<TriggerDataArray>(fullPath);
        gd.aada = GameFileToData<AssociatedAttributesDataArray>(fullPath);
        gd.Init();
        return gd;
    }
}
