/*
 * Base behaviour for one data category in the browser. It fills a tree of button nodes from a data
 * array, offers a right-click menu whose entries are filtered by per-entry conditions, and renames
 * ObjectData entries on double-click. Subclasses override UpdateData and AddData to create nodes
 * for their own type, and call UpdateObjectData to move each node under its classify branch. A
 * full reload runs at Start and on the Update after a game-load event, always as Init, then
 * UpdateData, then UpdateNode. This class only ever sets the public change flags and never clears
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 数据浏览器中一类数据的逻辑（节点树、右键菜单、添加/复制/删除/改名）
/// </summary>
public class UI_ObjectSelectPanel_Root : MonoBehaviour
{
    public const string RCB_ADD = "添加";
    public const string RCB_CLONE = "复制";
    public const string RCB_DELETE = "删除";

    public delegate bool D_Condition();
    //右键菜单的一项
    class RightClickBox
    {
        public string name;
        public Data.D_Void action;
        public D_Condition condition;
    }
    /// <summary>
    /// Kept in insertion order. Init clears it and adds the three defaults again on every reload,
    /// so entries added from outside before a reload are lost.
    /// </summary>
    List<RightClickBox> rcbList = new List<RightClickBox>();

    public UI_ButtonNode rootNode;
    public bool useRightClick = true;
    public bool useDoubleClick = true;
    public bool canDoubleClickModifyDataName = true;
    //数据是否改变过（离开数据编辑器时刷新放置面板）
    public bool isAddOrDeleteClassify;
    public bool isAddOrDeleteData;
    public bool isUpdateData;
    //下次显示时重新加载
    public bool reload;

    //右键点击的节点与它的值
    protected UI_ButtonNode rightClickNode;
    protected object rightClickValue;

    protected DataArray dataArray;
    /// <summary>
    /// Filled by the subclass Create methods; AddNewData instantiates only the first entry.
    /// </summary>
    protected List<System.Type> dataTypeList = new List<System.Type>();

    void Awake()
    {
        GameEditor.E_OnLoadGameEnd += OnLoadGame;
        EventManager.E_OnUpdateData += OnUpdateData;
    }
    void Start()
    {
        LoadAllData();
    }
    void OnDestroy()
    {
        GameEditor.E_OnLoadGameEnd -= OnLoadGame;
        EventManager.E_OnUpdateData -= OnUpdateData;
    }
    //数据更新（关卡改名、图片切割等）后更新它的节点
    void OnUpdateData(object data)
    {
        // Every category receives this event, so Find returns null and the event is ignored unless
        // the data has a node in this tree.
        UI_ButtonNode bn = rootNode.Find(data);
        if (bn != null)
        {
            UpdateData(bn, data);
        }
    }
    //新建或读取游戏后重新加载
    void OnLoadGame()
    {
        // Only marks the reload; Update runs it on the next frame.
        reload = true;
    }
    void Update()
    {
        if (reload)
        {
            reload = false;
            LoadAllData();
        }
    }

    /// <summary>
    /// 初始化后重新加载全部数据节点（新建或读取游戏后数据数组是新的，所以每次都初始化）
    /// </summary>
    public void LoadAllData()
    {
        Init();
        UpdateData();
        rootNode.UpdateNode();
    }

    /// <summary>
    /// 清空节点，子类再添加自己的数据
    /// </summary>
    public virtual void UpdateData()
    {
        rootNode.ClearArray();
    }

    protected virtual void Init()
    {
        // Removing before adding keeps a single subscription even though Init runs on every
        // reload.
        rootNode.E_OnRightClick -= OnRightClick;
        rootNode.E_OnRightClick += OnRightClick;
        rootNode.E_OnDoubleClick -= OnDoubleClick;
        rootNode.E_OnDoubleClick += OnDoubleClick;
        ClearRightClickBox();
        AddRightClickBox(RCB_ADD, AddNewData);
        // IsObjectData reads rightClickValue, which OnRightClick stores before the menu is built,
        // so clone and delete show only for ObjectData nodes.
        AddRightClickBox(RCB_CLONE, CloneData, IsObjectData);
        AddRightClickBox(RCB_DELETE, DeleteData, IsObjectData);
    }

    public void AddDataType(System.Type type)
    {
        dataTypeList.Add(type);
    }
    public void SetDataArray(DataArray da)
    {
        dataArray = da;
    }

    public void AddRightClickBox(string name, Data.D_Void action, D_Condition condition = null)
    {
        rcbList.Add(new RightClickBox() { name = name, action = action, condition = condition });
    }
    public void RemoveRightClickBox(string name)
    {
        rcbList.RemoveAll(rcb => rcb.name == name);
    }
    public void ClearRightClickBox()
    {
        rcbList.Clear();
    }

    //右键：显示条件成立的菜单项
    void OnRightClick(UI_ButtonNode bn)
    {
        if (!useRightClick)
        {
            return;
        }
        rightClickNode = bn;
        rightClickValue = bn.value;
        UI_MiniSelectPanel msp = UI_MiniSelectPanel.Create();
        for (int i = 0; i < rcbList.Count; i++)
        {
            if (rcbList[i].condition == null || rcbList[i].condition())
            {
                msp.Add(rcbList[i].name, rcbList[i].action);
            }
        }
    }

    //双击：修改数据名字
    void OnDoubleClick(UI_ButtonNode bn)
    {
        // Renaming is refused if either flag is off, if the value is not ObjectData, or if the
        // data is internal.
        if (!useDoubleClick || !canDoubleClickModifyDataName || !(bn.value is ObjectData) || ((ObjectData)bn.value).IsInternalData)
        {
            return;
        }
        bn.OpenInputField();
        bn.E_OnInputTextEnd += OnRenameEnd;
    }
    void OnRenameEnd(UI_ButtonNode bn, string name)
    {
        ((ObjectData)bn.value).name = name;
        // The subclass override rewrites the node's text and placement from the new name.
        UpdateData(bn, bn.value);
        isUpdateData = true;
    }

    bool IsObjectData()
    {
        return rightClickValue is ObjectData;
    }

    /// <summary>
    /// 添加一个新的数据
    /// </summary>
    public void AddNewData()
    {
        // With no registered type, dataTypeList[0] throws ArgumentOutOfRangeException.
        ObjectData od = (ObjectData)System.Activator.CreateInstance(dataTypeList[0]);
        od.id = Tool.GetID();
        AddToDataArray(od);
    }
    void CloneData()
    {
        // A clone of "Hero" becomes "Hero_2" with a new id. IsInternalData is cleared so the copy
        // can be renamed and deleted.
        ObjectData od = (ObjectData)Tool.CopyOjbect(rightClickValue);
        od.id = Tool.GetID();
        od.name += "_2";
        od.IsInternalData = false;
        AddToDataArray(od);
    }
    void AddToDataArray(object data)
    {
        // The subclass creates the node before the data is stored. With a null dataArray the node
        // exists but nothing is stored.
        AddData(data);
        if (dataArray != null)
        {
            dataArray.Add((ObjectData)data);
        }
        isAddOrDeleteData = true;
        rootNode.UpdateNode();
    }
    void DeleteData()
    {
        // The default check refuses internal data; a message is shown and nothing is removed.
        if (!Detection_RemoveData(rightClickValue))
        {
            UI_Aikesi.Instance.AddTextContent("不能删除该数据！", 2);
            return;
        }
        object data = rightClickValue;
        // The data leaves the array before its node is deleted, and RemoveDataEnd then calls
        // UpdateNode on the root.
        RemoveData(data);
        rightClickNode.Delete();
        RemoveDataEnd(data);
    }

    protected virtual void AddData(object data)
    {
        isAddOrDeleteData = true;
    }
    protected virtual bool Detection_RemoveData(object data)
    {
        return !((ObjectData)data).IsInternalData;
    }
    protected virtual void RemoveData(object data)
    {
        if (dataArray != null)
        {
            dataArray.Remove((ObjectData)data);
        }
        isAddOrDeleteData = true;
    }
    protected virtual void RemoveDataEnd(object data)
    {
        rootNode.UpdateNode();
    }
    protected virtual void UpdateData(UI_ButtonNode bn, object data)
    {
        isUpdateData = true;
    }

    /// <summary>
    /// 节点放到数据所属的分类下
    /// </summary>
    public void UpdateObjectData(UI_ButtonNode bn, object data)
    {
        bn.value = data;
        ObjectData od = data as ObjectData;
        // Without a classify, the node keeps its current parent and only its value changes.
        if (od == null || string.IsNullOrEmpty(od.classify))
        {
            return;
        }
        // A missing classification branch is created on demand and reported through
        // isAddOrDeleteClassify.
        UI_ButtonNode cn = rootNode.GetClassificationNode(od.classify);
        if (cn == null)
        {
            cn = rootNode.AddClassify(od.classify);
            isAddOrDeleteClassify = true;
        }
        if (bn.parentNode != cn)
        {
            bn.SetParentNode(cn);
        }
    }
}
