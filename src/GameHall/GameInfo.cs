/*
 * Loads a game's metadata from one game file path: its info, extended info and attribute data,
 * through GameEditor.GameFileToData. It also records the full path on the info data and takes the
 * cover icon from the extended info. Any of the three may come back null; IsError reports that, so
 * callers should check it before using them.
 */
using UnityEngine;

public class GameInfo
{
    //游戏封面图片
    public Sprite icon;
    //游戏信息数据
    public GameInfoData gid;
    //游戏额外信息数据 -> 主要用于得到一些任务信息文件路径
    public ExtendedGameInfoData egid;
    //游戏属性数据 -> 主要用于得到地图列表
    public GameAttributeData gad;

    //存储
    public string filePath;
    public string fileName;

    //判断游戏信息是否加载失败
    public bool IsError()
    {
        if (gid == null || egid == null || gad == null)
        {
            return true;
        }
        return false;
    }
    public static GameInfo Create(string gamePath)
    {
        GameInfo gof = new GameInfo();
        //加载游戏信息
        gof.gid = GameEditor.GameFileToData<GameInfoData>(gamePath, null);
        if (gof.gid != null)
        {
            // The path is stored only when the info data loaded successfully.
            gof.gid.SetFileFullPath_New(gamePath);
        }
        //加载额外游戏信息
        gof.egid = GameEditor.GameFileToData<ExtendedGameInfoData>(gamePath, null);
        //加载游戏属性
        gof.gad = GameEditor.GameFileToData<GameAttributeData>(gamePath, null);
        if(gof.egid != null)
        {
            // If the extended info failed to load, icon stays null.
            gof.icon = gof.egid.GetIconSprite();
        }
        return gof;
    }
}
