using UnityEngine;

/// <summary>
/// 游戏额外信息数据
/// </summary>
public class ExtendedGameInfoData
{
    /// <summary>
    /// 游戏ID
    /// </summary>
    public string id;

    /// <summary>
    /// 游戏介绍
    /// </summary>
    public string describe = string.Empty;

    /// <summary>
    /// 图标ID
    /// </summary>
    public string iconPath;

    /// <summary>
    /// 自定义图标（外部图片保存在游戏文件中）
    /// </summary>
    public SpriteData icon;

    /// <summary>
    /// 使用小地图做图标
    /// </summary>
    public bool useMiniMap = true;

    /// <summary>
    /// 最大玩家数量
    /// </summary>
    public int maxPlayerNumber = 4;

    /// <summary>
    /// 星级数据
    /// </summary>
    public StarData[] sdArray = new StarData[0];

    /// <summary>
    /// 获取图标
    /// </summary>
    public Sprite GetIconSprite()
    {
        if (icon != null && icon.data != null)
        {
            return icon.GetSprite();
        }
        if (iconPath != null)
        {
            return SpriteManager.GetSprite(iconPath, false);
        }
        return null;
    }
}
