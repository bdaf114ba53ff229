/*
 * Describes a game background as sprite paths, colors, toggles, counts and sizes edited through
 * Info attributes, and turns the paths into sprites through SpriteManager. GameBackgroundDataArray
 * holds these records, adds one internal "Default" entry when internal data loads, and resolves an
 * ID, falling back to that entry for IDs it does not find.
 */
using UnityEngine;

/// <summary>
/// 游戏背景数据
/// </summary>
public class GameBackgroundData : ObjectData
{
    [Info(Name = "背景图片", SetType = typeof(Sprite))]
    public string bgPath;

    [Info(Name = "背景模式")]
    public GameBackground.BGMode bgMode = GameBackground.BGMode.Scale;

    [Info(Name = "背景颜色")]
    public ColorData bgColor;

    [Info(Name = "显示背景")]
    public bool useBG = true;

    [Info(Name = "底部图片", SetType = typeof(Sprite))]
    public string bottomPath;

    [Info(Name = "底部颜色")]
    public ColorData bottomColor;

    [Info(Name = "显示底部")]
    public bool useBottom = true;

    /// <summary>
    /// SetType Sprite[] has the editor pick sprites, while the stored value stays an array of path
    /// strings.
    /// </summary>
    [Info(Name = "底部装饰图片", SetType = typeof(Sprite[]))]
    public string[] oPath;

    [Info(Name = "底部装饰颜色")]
    public ColorData oColor;

    [Info(Name = "底部装饰创建数量")]
    public int ornamentCreateCount = 3;

    [Info(Name = "显示底部装饰")]
    public bool useOrnament = true;

    [Info(Name = "浮动精灵图片", SetType = typeof(Sprite[]))]
    public string[] foPath;

    [Info(Name = "浮动精灵颜色")]
    public ColorData foColor;

    [Info(Name = "浮动精灵模式")]
    public GameBackground.FOMode foMode = GameBackground.FOMode.Random;

    [Info(Name = "浮动精灵创建数量")]
    public int foCreateCount = 10;

    [Info(Name = "浮动精灵最小比例")]
    public float foMinSize = 1;

    [Info(Name = "浮动精灵最大比例")]
    public float foMaxSize = 1;

    [Info(Name = "浮动精灵最小高度")]
    public float foMinHeight = 7;

    [Info(Name = "显示浮动精灵")]
    public bool useFo = true;

    [Info(Name = "使用纯色背景")]
    public bool useSolidColorBG;

    [Info(Name = "纯色背景显示浮动精灵")]
    public bool solidColorBGOpenFO;

    [Info(Name = "摄像机背景颜色")]
    public ColorData cameraBGColor = new ColorData(49, 77, 121);

    [Info(Name = "数量基础大小", SetType = typeof(Vector2))]
    public VectorData countBaseSize = new VectorData(20, 12);

    public GameBackgroundData()
    {
        // The default name for new records; the internal default entry overwrites it.
        name = "自定义背景";
    }

    public Sprite GetBGSprite()
    {
        return GetSprite(bgPath);
    }

    public Sprite GetBottomSprite()
    {
        return GetSprite(bottomPath);
    }

    public Sprite[] GetOSprite()
    {
        return GetSprites(oPath);
    }

    public Sprite[] GetFOSprite()
    {
        return GetSprites(foPath);
    }

    Sprite GetSprite(string path)
    {
        // A null or empty path returns null without calling SpriteManager.
        if (string.IsNullOrEmpty(path))
            return null;
        return SpriteManager.GetSprite(path, false);
    }

    Sprite[] GetSprites(string[] paths)
    {
        // A null array returns null. Otherwise the result has the same length, with null entries
        // for empty paths.
        if (paths == null)
            return null;
        Sprite[] sps = new Sprite[paths.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            sps[i] = GetSprite(paths[i]);
        }
        return sps;
    }
}

/// <summary>
/// 游戏背景数据数组
/// </summary>
public class GameBackgroundDataArray : DataArray
{
    /// <summary>
    /// 内部默认背景的ID
    /// </summary>
    public const string DEFAULT = "Default";

    public GameBackgroundDataArray()
    {
        // Registers the element type with the base DataArray and starts with no records.
        SetType<GameBackgroundData>();
        da = new GameBackgroundData[0];
    }

    public override void LoadInternalData()
    {
        base.LoadInternalData();

        // Only id, name and classify are set, so every other field keeps its field initializer.
        GameBackgroundData gbd = new GameBackgroundData();
        gbd.id = DEFAULT;
        gbd.name = "默认背景";
        gbd.classify = "内部背景";
        AddInternalData(gbd, true, false);
    }

    /// <summary>
    /// 获取背景数据（没有设置时为空，找不到时使用默认背景）
    /// </summary>
    public GameBackgroundData GetGameBackgroundData(string id)
    {
        // A null ID means no background is set and returns null. Any other ID that is not found,
        // including an empty one, falls back to "Default", which is also null until
        // LoadInternalData has run.
        if (id == null)
            return null;
        GameBackgroundData gbd = GetData<GameBackgroundData>(id);
        if (gbd == null)
        {
            gbd = GetData<GameBackgroundData>(DEFAULT);
        }
        return gbd;
    }
}
