/// <summary>
/// 游戏属性数据（编辑器 游戏属性 面板编辑的内容）
/// </summary>
public class GameAttributeData
{
    /// <summary>
    /// 编辑器属性（编辑器教程关卡使用）
    /// </summary>
    public class EditorAttributeData
    {
        /// <summary>
        /// 是编辑器教程关卡
        /// </summary>
        public bool isEditorLevel;

        /// <summary>
        /// 可以使用数据编辑器
        /// </summary>
        public bool canUseObjectEditor = true;
    }

    /// <summary>
    /// Starts at -9.81 m/s², the usual downward gravity on Earth.
    /// </summary>
    [Info(Name = "世界重力")]
    public float gravity = -9.81f;

    /// <summary>
    /// Stores the id of a UnitData entry, not the unit itself; SetType tells the attribute editor
    /// which data array to pick from.
    /// </summary>
    [Info(Name = "玩家角色", SetType = typeof(UnitData))]
    public string playerRole = "Player";

    /// <summary>
    /// Defaults to the GameBackgroundDataArray.DEFAULT constant rather than null.
    /// </summary>
    [Info(Name = "默认背景", SetType = typeof(GameBackgroundData))]
    public string defBG = GameBackgroundDataArray.DEFAULT;

    /// <summary>
    /// Holds the id of an AudioData entry and is null until one is chosen.
    /// </summary>
    [Info(Name = "默认背景音乐", SetType = typeof(AudioData))]
    public string defBGM;

    [Info(Name = "死亡后重新加载", Explain = "玩家死亡后重新加载游戏，否则在重生点复活")]
    public bool deathReload;

    [Info(Name = "世界模式")]
    public bool isWorldMode;

    [Info(Name = "使用游戏存档", Explain = "开始游戏时选择存档")]
    public bool useGameArchive;

    [Info(Name = "开始时清除存档")]
    public bool startClearCGAD;

    [Info(Name = "游戏中可以添加玩家")]
    public bool canAddPlayersInTheGame;

    [Info(Name = "可以使用小跳")]
    public bool canUseMJump;

    [Info(Name = "禁止小跳")]
    public bool unMJump;

    [Info(Name = "禁止获得物品")]
    public bool unGetItem;

    [Info(Name = "禁止使用物品")]
    public bool unUseItem;

    [Info(Name = "关闭录像")]
    public bool unUnitREC;

    [Info(Name = "关闭录像回放")]
    public bool unUnitPlayback;

    [Info(Name = "关闭错误信息")]
    public bool closeErrorLog;

    [Info(Name = "自动更新")]
    public bool autoUpdate;

    [Info(Name = "基础时间")]
    public float baseTime;

    [Info(Name = "时间限制")]
    public float timeLimit;

    [Info(Name = "基础死亡次数")]
    public int baseDeath;

    [Info(Name = "最大死亡次数")]
    public int maxDeath;

    [Info(Name = "基础存档次数")]
    public int baseSave;

    [Info(Name = "最大存档次数")]
    public int maxSave;

    /// <summary>
    /// GameData.GetNextGameInfo appends this value to the game's file path with "/" to locate the
    /// next level's folder; an empty value means there is no next level.
    /// </summary>
    [Info(Name = "下一关", Explain = "同一文件夹内下一关的游戏文件夹名")]
    public string nextGame;

    /// <summary>
    /// GetNextGameInfo copies this id into NextGameInfo.gameID.
    /// </summary>
    [Info(Name = "下一关ID", Explain = "本地没有下一关时从服务器下载")]
    public string nextGameID;

    [Info(Name = "另存为", Explain = "下次保存时保存为新的游戏")]
    public bool saveAs;

    /// <summary>
    /// Created together with the object, so IsEditorLevel can read it on a freshly constructed
    /// instance.
    /// </summary>
    public EditorAttributeData ead = new EditorAttributeData();

    /// <summary>
    /// 是编辑器教程关卡
    /// </summary>
    public bool IsEditorLevel()
    {
        return ead.isEditorLevel;
    }
}
