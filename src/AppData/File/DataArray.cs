/*
 * Base store for one kind of object data, with two sets: internalList, which subclasses fill by
 * overriding LoadInternalData and calling AddInternalData, and the serialized array da of the
 * game's own entries. LoadData loads internal data once per instance and external data on every
 * call; a subclass that finishes external loading later calls OnLoadExternalDataEnd itself, and
 * that raises E_OnLoadDataEnd. Lookups search da before internalList, so a game entry hides an
 * internal entry with the same id. When an id is not found, lookups try idCompatibleDic to map an
 * old id to a new one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数据数组
/// 内部数据：程序内置的数据（不保存到游戏文件）
/// 外部数据：游戏自己的数据（保存到游戏文件，或从游戏文件夹加载）
/// </summary>
public class DataArray
{
    public delegate void D_OnLoadDataEnd(DataArray da);

    /// <summary>
    /// 加载数据结束
    /// </summary>
    public event D_OnLoadDataEnd E_OnLoadDataEnd;

    /// <summary>
    /// 数据类型
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public System.Type dataType = typeof(ObjectData);

    /// <summary>
    /// 游戏的数据(保存时记录每个数据的类型)
    /// </summary>
    [Newtonsoft.Json.JsonProperty(ItemTypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto)]
    public ObjectData[] da = new ObjectData[0];

    /// <summary>
    /// 兼容旧的ID（旧ID -> 新ID）
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public Dictionary<string, string> idCompatibleDic = new Dictionary<string, string>();

    /// <summary>
    /// 内部数据
    /// </summary>
    private List<ObjectData> internalList = new List<ObjectData>();

    /// <summary>
    /// 内部数据的初始状态（用于属性编辑器恢复默认值）
    /// </summary>
    private Dictionary<string, ObjectData> initInternalDic = new Dictionary<string, ObjectData>();

    /// <summary>
    /// 内部数据是否已加载
    /// </summary>
    private bool isLoadInternalData;

    /// <summary>
    /// 设置数据类型
    /// </summary>
    public void SetType<T>() where T : ObjectData
    {
        dataType = typeof(T);
    }

    /// <summary>
    /// 加载数据（内部数据只加载一次，外部数据每次重新加载）
    /// </summary>
    public void LoadData()
    {
        LoadInternalDataOnce();
        LoadExternalData();
    }

    //第一次使用数据时加载内部数据
    private void LoadInternalDataOnce()
    {
        // The flag is set before loading begins, so a lookup made while loading does not start
        // loading again.
        if (!isLoadInternalData)
        {
            isLoadInternalData = true;
            LoadInternalData();
        }
    }

    /// <summary>
    /// 加载内部数据
    /// </summary>
    public virtual void LoadInternalData()
    {
        // Overrides must call this first, because it clears the lists that the override then
        // fills, including idCompatibleDic.
        internalList.Clear();
        initInternalDic.Clear();
        idCompatibleDic.Clear();
    }

    /// <summary>
    /// 加载外部数据（没有外部文件时直接结束）
    /// </summary>
    public virtual void LoadExternalData()
    {
        // The base class has no external source, so the end event is raised at once, inside the
        // LoadData call.
        OnLoadExternalDataEnd();
    }

    /// <summary>
    /// 外部数据加载结束
    /// </summary>
    public void OnLoadExternalDataEnd()
    {
        if (E_OnLoadDataEnd != null)
        {
            E_OnLoadDataEnd(this);
        }
    }

    /// <summary>
    /// 添加内部数据（相同ID的内部数据会被替换）
    /// </summary>
    /// <param name="od">数据</param>
    /// <param name="isInternalData">是否为内部数据</param>
    /// <param name="canEdit">是否可以编辑</param>
    public void AddInternalData(ObjectData od, bool isInternalData = true, bool canEdit = false)
    {
        od.IsInternalData = isInternalData;
        od.CanEdit = canEdit;
        // An internal entry with the same id is removed, and the new one is appended at the end,
        // so replacing an entry moves it to the end of the list.
        for (int i = 0; i < internalList.Count; i++)
        {
            if (internalList[i].id == od.id)
            {
                internalList.RemoveAt(i);
                break;
            }
        }
        internalList.Add(od);
        if (od.id != null)
        {
            // MemberwiseClone is protected, so it is called through reflection. The copy is
            // shallow, so arrays and objects it refers to are shared with the live entry. An entry
            // with a null id is listed but has no stored initial state.
            initInternalDic[od.id] = (ObjectData)typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(od, null);
        }
    }

    /// <summary>
    /// 获取内部数据的初始状态
    /// </summary>
    public ObjectData GetInitInternalData(ObjectData od)
    {
        // Returns null for a null id, or for an id that was never registered through
        // AddInternalData.
        if (od.id == null || !initInternalDic.ContainsKey(od.id))
            return null;
        return initInternalDic[od.id];
    }

    /// <summary>
    /// 添加游戏的数据
    /// </summary>
    public void Add(ObjectData od)
    {
        if (od.id == null)
        {
            // An entry without an id is given one from Tool.GetID before it is stored.
            od.id = Tool.GetID();
        }
        // A new array is built on every add, so da is always replaced and never grown in place.
        List<ObjectData> list = new List<ObjectData>(da);
        list.Add(od);
        da = list.ToArray();
    }

    /// <summary>
    /// 删除游戏的数据
    /// </summary>
    public bool Remove(ObjectData od)
    {
        List<ObjectData> list = new List<ObjectData>(da);
        // Only the first matching entry is removed; when there is none, false is returned and da
        // is still replaced by an identical copy.
        bool be = list.Remove(od);
        da = list.ToArray();
        return be;
    }

    /// <summary>
    /// 获取数据（游戏的数据优先，找不到时使用兼容ID）
    /// </summary>
    public T GetData<T>(string id) where T : ObjectData
    {
        if (id == null)
            return null;
        ObjectData od = Find(id);
        // The compatibility map is consulted only when the id itself matches nothing in either
        // set.
        if (od == null && idCompatibleDic.ContainsKey(id))
        {
            od = Find(idCompatibleDic[id]);
        }
        // The cast yields null when the entry exists but is not a T.
        return od as T;
    }

    private ObjectData Find(string id)
    {
        // Any lookup triggers the one-time internal load, so GetData works even before LoadData
        // has been called.
        LoadInternalDataOnce();
        for (int i = 0; i < da.Length; i++)
        {
            // Null slots in da, such as ones from deserialized files, are skipped.
            if (da[i] != null && da[i].id == id)
                return da[i];
        }
        for (int i = 0; i < internalList.Count; i++)
        {
            if (internalList[i].id == id)
                return internalList[i];
        }
        return null;
    }

    /// <summary>
    /// 获取游戏的数据
    /// </summary>
    public T[] GetDataArray<T>() where T : ObjectData
    {
        List<T> list = new List<T>();
        for (int i = 0; i < da.Length; i++)
        {
            if (da[i] is T)
                list.Add((T)da[i]);
        }
        return list.ToArray();
    }

    /// <summary>
    /// 获取内部数据
    /// </summary>
    public T[] GetInternalDataArray<T>() where T : ObjectData
    {
        LoadInternalDataOnce();
        List<T> list = new List<T>();
        for (int i = 0; i < internalList.Count; i++)
        {
            if (internalList[i] is T)
                list.Add((T)internalList[i]);
        }
        return list.ToArray();
    }

    /// <summary>
    /// 获取所有数据（内部数据 + 游戏的数据）
    /// </summary>
    public T[] GetAllDataArray<T>() where T : ObjectData
    {
        // Internal entries come first, and entries hidden by a game entry with the same id are
        // still included, so ids can repeat.
        List<T> list = new List<T>(GetInternalDataArray<T>());
        list.AddRange(GetDataArray<T>());
        return list.ToArray();
    }

    /// <summary>
    /// 获取所有可用的数据（被游戏的数据替换掉的内部数据不可用）
    /// </summary>
    public T[] GetAllAvailableDataArray<T>() where T : ObjectData
    {
        List<T> list = new List<T>();
        T[] internalArray = GetInternalDataArray<T>();
        for (int i = 0; i < internalArray.Length; i++)
        {
            // An internal entry is kept only if a search by its id returns that same object. If da
            // holds an entry with the same id, Find returns the da entry instead and the internal
            // one is dropped.
            if (Find(internalArray[i].id) == internalArray[i])
                list.Add(internalArray[i]);
        }
        list.AddRange(GetDataArray<T>());
        return list.ToArray();
    }
}
