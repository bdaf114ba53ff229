/*
 * Lazily created singleton that loads every sprite under Resources/Sprite into a name lookup.
 * GetSprite resolves an id by trying the current game's sprite data first and the internal sprites
 * second. It caches each hit by id. The cache is cleared when the game's sprite array object
 * changes or when UpdateSprite is called, so ids are never served from another game's sprites.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 图片管理：内部图片（Resources/Sprite 下）与游戏自己的图片数据
/// </summary>
public class SpriteManager
{
    private static SpriteManager instance;

    /// <summary>文件夹图标</summary>
    public Sprite folder;

    /// <summary>内部图片 名字 -> 图片</summary>
    private Dictionary<string, Sprite> internalDic = new Dictionary<string, Sprite>();
    /// <summary>
    /// The loaded array is kept so GetAllSprite can return it directly.
    /// </summary>
    private Sprite[] internalSprites;

    /// <summary>查找过的图片</summary>
    private Dictionary<string, Sprite> cacheDic = new Dictionary<string, Sprite>();
    /// <summary>
    /// The sprite array the cache was filled from, compared by reference on each lookup.
    /// </summary>
    private SpriteDataArray cacheSpda;

    public static SpriteManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SpriteManager();
            instance.LoadInternalSprite();
        }
        return instance;
    }

    /// <summary>
    /// 加载内部图片
    /// </summary>
    void LoadInternalSprite()
    {
        internalSprites = Resources.LoadAll<Sprite>("Sprite");
        foreach (Sprite sp in internalSprites)
        {
            // If two sprites share a name, the later one in the load order wins.
            internalDic[sp.name] = sp;
        }
        // folder stays null when no internal sprite is named "Folder".
        internalDic.TryGetValue("Folder", out folder);
    }

    /// <summary>
    /// 当前游戏的图片数据
    /// </summary>
    public static SpriteDataArray Spda
    {
        get
        {
            return GameData.GetInstance() != null ? GameData.GetInstance().spda : null;
        }
    }

    /// <summary>
    /// 所有内部图片
    /// </summary>
    public static Sprite[] GetAllSprite()
    {
        return GetInstance().internalSprites;
    }

    /// <summary>
    /// 当前游戏的所有图片数据（没有载入游戏时为内部图片）
    /// </summary>
    public static SpriteData[] GetAllSpriteData()
    {
        if (Spda == null)
            return new SpriteDataArray().GetAllSpriteData();
        return Spda.GetAllSpriteData();
    }

    /// <summary>
    /// 按ID获取图片：先找游戏的图片数据，再找内部图片；找不到时 useNull 为 true 则返回空图片
    /// </summary>
    public static Sprite GetSprite(string id, bool useNull = true)
    {
        SpriteManager sm = GetInstance();
        Sprite sp = null;
        if (id != null)
        {
            if (sm.cacheSpda != Spda)
            {
                // A different game data array means the cached ids may point to the old game's
                // sprites, so the cache is dropped.
                sm.cacheDic.Clear();
                sm.cacheSpda = Spda;
            }
            // Misses are never cached, so an unknown id searches both sources again on every call.
            if (!sm.cacheDic.TryGetValue(id, out sp) || sp == null)
            {
                if (Spda != null)
                    sp = Spda.GetSprite(id);
                if (sp == null)
                    sm.internalDic.TryGetValue(id, out sp);
                if (sp != null)
                    sm.cacheDic[id] = sp;
            }
        }
        // A null id or an unresolved one gives the "Null" sprite unless useNull is false.
        if (sp == null && useNull)
        {
            sp = GetNullSprite();
        }
        return sp;
    }

    /// <summary>
    /// 图片的ID
    /// </summary>
    public static string GetPath(Sprite sp)
    {
        if (sp == null)
            return null;
        SpriteData[] sds = GetAllSpriteData();
        for (int i = 0; i < sds.Length; i++)
        {
            // This is a linear search over all sprite data. A matching game entry's id is
            // preferred; otherwise the sprite's name is returned, which is also its key in the
            // internal lookup.
            if (sds[i] != null && sds[i].GetSprite() == sp)
                return sds[i].id;
        }
        return sp.name;
    }

    /// <summary>
    /// 空图片
    /// </summary>
    public static Sprite GetNullSprite()
    {
        Sprite sp;
        GetInstance().internalDic.TryGetValue("Null", out sp);
        return sp;
    }

    /// <summary>
    /// 贝尔瓦尼斯（对话框默认头像）
    /// </summary>
    public static Sprite GetBelvanexSprite()
    {
        Sprite sp;
        GetInstance().internalDic.TryGetValue("Belvanex", out sp);
        return sp;
    }

    /// <summary>
    /// 图片数据改变后（如切割）重新查找图片
    /// </summary>
    public static void UpdateSprite()
    {
        GetInstance().cacheDic.Clear();
    }
}
