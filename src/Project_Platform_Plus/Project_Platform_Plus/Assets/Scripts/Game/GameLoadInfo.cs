/// <summary>
/// 游戏加载信息：从哪里、以什么方式进入游戏
/// </summary>
public class GameLoadInfo
{
    /// <summary>
    /// 加载方式
    /// </summary>
    public enum GameLoadMode
    {
        /// <summary>
        /// 游戏大厅（本地）
        /// </summary>
        Custom,
        /// <summary>
        /// 游戏大厅（局域网）
        /// </summary>
        Custom_Net,
        /// <summary>
        /// 官方游戏
        /// </summary>
        Game,
        /// <summary>
        /// 编辑器测试
        /// </summary>
        Test,
        /// <summary>
        /// 世界关卡
        /// </summary>
        World,
    }

    /// <summary>
    /// 加载方式（主菜单按它决定是否重新打开游戏大厅）
    /// </summary>
    public GameLoadMode loadMode = GameLoadMode.Game;

    public GameMode gameMode = GameMode.None;

    /// <summary>
    /// 开始时清除缓存存档
    /// </summary>
    public bool clearGameArchiveData = true;

    /// <summary>
    /// 重新开始
    /// </summary>
    public bool isRestart;

    /// <summary>
    /// 回放录像的用户ID
    /// </summary>
    public string[] uRecArray;

    /// <summary>
    /// 不保存物品
    /// </summary>
    public bool unSaveItem;

    /// <summary>
    /// 恢复默认
    /// </summary>
    public void Init()
    {
        loadMode = GameLoadMode.Game;
        gameMode = GameMode.None;
        clearGameArchiveData = true;
        isRestart = false;
        uRecArray = null;
        unSaveItem = false;
    }
}
