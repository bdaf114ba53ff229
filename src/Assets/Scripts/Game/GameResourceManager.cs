/*
 * Keeps the current scene's game resources in a list on a lazily created singleton, reached
 * through static methods. GetInstance subscribes Reset to the scene-load start event, and Reset
 * drops the instance, so the next call starts with an empty list. Adding, changing and deleting
 * resources raise the instance events. SetResource also raises the static reach-max event and sets
 * triggerResourceData for the length of that call. AddResource and TSetResource are the trigger
 * functions that take a resource by name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏资源管理器（金币、死亡、时间、星星……）
/// 每次加载场景时重置
/// </summary>
[FunctionClassInfo(Name = "游戏资源")]
public class GameResourceManager
{
    private static GameResourceManager instance;

    public delegate void D_GameResource(GameResourceData grd);
    public delegate void D_OnGameResourceReachMax();

    /// <summary>
    /// 添加了资源
    /// </summary>
    public event D_GameResource E_AddGameResourceData;

    /// <summary>
    /// 资源被修改
    /// </summary>
    public event D_GameResource E_ReviseGameResource;

    /// <summary>
    /// 资源被删除
    /// </summary>
    public event D_GameResource E_DeleteGameResource;

    /// <summary>
    /// 资源达到最大值
    /// </summary>
    [FunctionInfo(Name = "当游戏资源达到最大值", Type = "E", Explain = "游戏资源的值达到最大值时运行")]
    public static event D_OnGameResourceReachMax E_OnGameResourceReachMax;

    /// <summary>
    /// 触发事件的资源
    /// </summary>
    public static GameResourceData triggerResourceData;

    private List<GameResourceData> list = new List<GameResourceData>();

    public static GameResourceManager GetInstance()
    {
        if (instance == null)
        {
            instance = new GameResourceManager();
            // Removing before adding keeps a single subscription, even though GetInstance
            // subscribes again after every reset.
            Scene.ES_OnLoadSceneStart -= Reset;
            Scene.ES_OnLoadSceneStart += Reset;
        }
        return instance;
    }

    //换场景时清除资源
    private static void Reset()
    {
        // Subscribers to the instance events go with the old instance, while the static
        // E_OnGameResourceReachMax keeps its subscribers.
        instance = null;
    }

    /// <summary>
    /// 添加资源（同名资源会被替换）
    /// </summary>
    public static void AddResourceData(GameResourceData grd)
    {
        // Names are unique. An existing resource with the same name is deleted first, so its
        // delete event fires before the add event.
        GameResourceData old = GetResourceData(grd.name);
        if (old != null)
        {
            DeleteResourceData(old);
        }
        GetInstance().list.Add(grd);
        if (GetInstance().E_AddGameResourceData != null)
        {
            GetInstance().E_AddGameResourceData(grd);
        }
    }

    /// <summary>
    /// 删除资源
    /// </summary>
    public static void DeleteResourceData(GameResourceData grd)
    {
        // The delete event fires only when List.Remove actually found grd in the list.
        if (GetInstance().list.Remove(grd) && GetInstance().E_DeleteGameResource != null)
        {
            GetInstance().E_DeleteGameResource(grd);
        }
    }

    public static GameResourceData GetResourceData(string name)
    {
        List<GameResourceData> list = GetInstance().list;
        for (int i = 0; i < list.Count; i++)
        {
            // A linear search that returns the first resource with this name, or null if there is
            // none.
            if (list[i].name == name)
                return list[i];
        }
        return null;
    }

    /// <summary>
    /// 所有资源
    /// </summary>
    public static List<GameResourceData> GetResourceDataList()
    {
        // Returns the live list, not a copy, so changes made through it raise no events.
        return GetInstance().list;
    }

    /// <summary>
    /// 需要保存的资源
    /// </summary>
    /// <param name="grdList">资源列表（为空时使用当前资源）</param>
    public static GameResourceData[] GetAllSaveResourceData(List<GameResourceData> grdList)
    {
        if (grdList == null)
        {
            grdList = GetInstance().list;
        }
        List<GameResourceData> list = new List<GameResourceData>();
        for (int i = 0; i < grdList.Count; i++)
        {
            // Only resources with saveData set are kept.
            if (grdList[i].saveData)
                list.Add(grdList[i]);
        }
        return list.ToArray();
    }

    /// <summary>
    /// 设置资源的值（不能超过最大值时限制在最大值），达到最大值时运行事件
    /// </summary>
    public static void SetResource(GameResourceData grd, float value)
    {
        if (grd == null)
            return;
        // Clamps only when maxValue is positive and overstepping is not allowed. Example: with
        // maxValue 10, a value of 12 becomes 10; with maxValue 0 there is no limit.
        if (grd.maxValue > 0 && value > grd.maxValue && !grd.canOverstepMaxValue)
        {
            value = grd.maxValue;
        }
        grd.value = value;
        // The revise event fires before the reach-max check, even when the value has not changed.
        OnReviseGameResource(grd);

        if (grd.IsReachMax())
        {
            // Handlers can read triggerResourceData only while the event runs; it is cleared to
            // null afterwards.
            triggerResourceData = grd;
            if (E_OnGameResourceReachMax != null)
            {
                E_OnGameResourceReachMax();
            }
            triggerResourceData = null;
        }
    }

    /// <summary>
    /// 增加资源
    /// </summary>
    [FunctionInfo(Name = "增加游戏资源", Text = "增加游戏资源·的值·")]
    public static void AddResource(string name, float value)
    {
        GameResourceData grd = GetResourceData(name);
        // Unknown names are ignored.
        if (grd != null)
        {
            SetResource(grd, grd.value + value);
        }
    }

    /// <summary>
    /// 设置资源（触发器）
    /// </summary>
    [FunctionInfo(Name = "设置游戏资源", Text = "设置游戏资源·的值为·")]
    public static void TSetResource(string name, float value)
    {
        // An unknown name gives null, and SetResource returns without doing anything.
        SetResource(GetResourceData(name), value);
    }

    /// <summary>
    /// 设置资源的基础值
    /// </summary>
    public static void SetResourceBase(GameResourceData grd, float value)
    {
        // Unlike SetResource, this does not check for null, so grd must be non-null.
        grd.baseValue = value;
        OnReviseGameResource(grd);
    }

    /// <summary>
    /// 设置资源图标
    /// </summary>
    public static void SetResourceIcon(GameResourceData grd, Sprite icon)
    {
        grd.icon = icon;
        OnReviseGameResource(grd);
    }

    private static void OnReviseGameResource(GameResourceData grd)
    {
        if (GetInstance().E_ReviseGameResource != null)
        {
            GetInstance().E_ReviseGameResource(grd);
        }
    }
}
