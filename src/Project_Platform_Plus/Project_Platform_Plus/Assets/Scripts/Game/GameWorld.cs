/// <summary>
/// 游戏世界：官方世界（世界地图 + 从世界进入的关卡）
/// </summary>
public class GameWorld
{
    /// <summary>
    /// 从关卡返回世界时的位置
    /// </summary>
    public class LevelReturnInfo
    {
        /// <summary>
        /// 世界中的关卡ID
        /// </summary>
        public string levelID;

        /// <summary>
        /// 世界中的位置
        /// </summary>
        public VectorData pos;
    }

    /// <summary>
    /// 世界的游戏数据
    /// </summary>
    public static GameData gameWorldData;

    /// <summary>
    /// 返回世界时的位置（从世界中的传送点进入关卡时设置）
    /// </summary>
    public static LevelReturnInfo levelReturnInfo;

    /// <summary>
    /// 世界的游戏数据
    /// </summary>
    public static GameData GameWorldData
    {
        get
        {
            return gameWorldData;
        }
        set
        {
            gameWorldData = value;
        }
    }

    /// <summary>
    /// 处于世界模式（世界或世界中的关卡）
    /// </summary>
    public static bool IsWorldMode
    {
        get
        {
            // World mode lasts as long as world data is stored, whether the world or one of its
            // levels is loaded.
            return gameWorldData != null;
        }
    }

    /// <summary>
    /// 当前游戏是世界本身
    /// </summary>
    public static bool IsGameWorld
    {
        get
        {
            return gameWorldData != null && GameData.GetInstance() == gameWorldData;
        }
    }

    /// <summary>
    /// 当前游戏是从世界进入的关卡
    /// </summary>
    public static bool IsGameWorldLevel
    {
        get
        {
            // True for any loaded game other than the world object itself, while world data
            // exists.
            return gameWorldData != null && GameData.GetInstance() != gameWorldData;
        }
    }

    /// <summary>
    /// 进入世界
    /// </summary>
    public static void ToGameWorld(string path, string name, GameLoadInfo.GameLoadMode mode)
    {
        GameData gd = GameData.Create(path, name);
        // A null result shows a message and stops before any scene load.
        if (gd == null)
        {
            UI_InfoBox.Create("无法进入世界！", "游戏文件不完整！");
            return;
        }
        //世界的存档按加载方式保存
        gd.GameArchiveKey = mode.ToString();
        // Drops any return point left from an earlier level.
        levelReturnInfo = null;
        Scene.LoadGameScene();
        Game.gli.loadMode = mode;
    }

    /// <summary>
    /// 返回世界
    /// </summary>
    public static void ToGameWorld()
    {
        // Without world data there is nothing to return to, so the game quits.
        if (gameWorldData == null)
        {
            Game.Quit();
            return;
        }
        // A stored return point becomes the world's starting level and point, and is used only
        // once.
        if (levelReturnInfo != null)
        {
            gameWorldData.Gad.initLevelID = levelReturnInfo.levelID;
            gameWorldData.Gad.initPoint = levelReturnInfo.pos;
            levelReturnInfo = null;
        }
        GameData.SetInstance(gameWorldData);
        Scene.LoadGameScene();
        Game.gli.loadMode = GameLoadInfo.GameLoadMode.Game;
        // The world's cached archive is kept on load rather than cleared.
        Game.gli.clearGameArchiveData = false;
    }

    /// <summary>
    /// 把关卡的通关数据保存到世界存档，并解锁下一关
    /// </summary>
    public static void SaveClearanceData(GameData gd, GameData.NextGameInfo ngi)
    {
        // Nothing is saved when there is no world, no game data, or when gd is the world itself.
        if (gameWorldData == null || gd == null || gd == gameWorldData)
            return;
        if (gd.isClearance && gd.Cd != null)
        {
            GameArchiveData.ClearanceData cd = gameWorldData.Gad.GetClearanceData(gd.Cd.gameID);
            // Equal or better stars replace the record: a stored 2 with a new 3 is saved, while a
            // stored 3 with a new 2 keeps the old record.
            if (cd == null || cd.star <= gd.Cd.star)
            {
                gameWorldData.Gad.AddClearanceData(gd.Cd);
            }
        }
        // The next level is unlocked by an empty record holding only its gameID. It is added only
        // when no record exists, so a real result is not replaced.
        if (ngi != null && ngi.gameID != null && gameWorldData.Gad.GetClearanceData(ngi.gameID) == null)
        {
            gameWorldData.Gad.AddClearanceData(new GameArchiveData.ClearanceData() { gameID = ngi.gameID });
        }
        GameArchive.Save(gameWorldData);
    }
}
