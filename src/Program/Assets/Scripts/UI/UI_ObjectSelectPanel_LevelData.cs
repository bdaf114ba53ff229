/*
 * Lists the level data in GameData's lda collection and keeps LevelManager's levels in step with
 * the list: adding a node creates a level, and removing one deletes the level and then selects
 * another. The initial level is drawn in magenta and tracked in initLevelDataNode, so changing the
 * initial level can recolor both the old and the new node. Removal is refused while only one level
 * exists. Cloning is dropped from the right-click menu, and two entries are added: one sets the
 * initial level and one opens the level settings panel.
 */
using UnityEngine;
public class UI_ObjectSelectPanel_LevelData : UI_ObjectSelectPanel_Root
{
    /// <summary>
    /// Node currently drawn as the initial level; UpdateLevelData sets it and SetInitLevelData
    /// reads it.
    /// </summary>
    private UI_ButtonNode initLevelDataNode = null;

    public UI_ObjectSelectPanel_LevelData() : base()
    { }
    public override void UpdateData()
    {
        base.UpdateData();

        foreach (LevelData ld in GameData.GetInstance().lda.ldArray)
        {
            AddLevelData(ld);
        }
    }

    protected override void AddData(System.Object data)
    {
        LevelManager.CreateLevel((LevelData)data);
        AddLevelData((LevelData)data);
    }
    protected override void RemoveData(System.Object data)
    {
        base.RemoveData(data);
        LevelManager.Delete((LevelData)data);
        // Deleting the initial level clears the setting, and the level returned by
        // SetInitLevelData(null) has its node refreshed so its color matches its new state.
        if (((LevelData)data).isInit)
        {
            var ld = GameData.GetInstance().lda.SetInitLevelData(null);
            UpdateLevelData(rootNode.Find(ld),ld);
        }
    }
    protected override void RemoveDataEnd(System.Object data)
    {
        base.RemoveDataEnd(data);
        // After removal, LevelManager reselects the last clicked node's level when that node holds
        // one; otherwise it selects the level at index 0.
        if (rootNode.LastClickNode&&rootNode.LastClickNode.value is LevelData)
        {
            LevelManager.SelectLevel_LevelData((LevelData)rootNode.LastClickNode.value);
        }
        else
        {
            LevelManager.SelectLevel_Index(0);
        }
    }

    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        UpdateLevelData(bn, (LevelData)data);
    }
    private void AddLevelData(LevelData ld)
    {
        var bn = rootNode.Add(ld.name, ld);
        UpdateLevelData(bn, ld);
    }
    private void UpdateLevelData(UI_ButtonNode bn, LevelData ld)
    {
        if (ld.isInit)
        {
            bn.SetTextInitColor(Color.magenta);
            initLevelDataNode = bn;
        }
        else
        {
            bn.SetTextInitColor(Color.black);
        }
        bn.SetText(ld.name);
        UpdateObjectData(bn, ld);
    }
    protected override bool Detection_RemoveData(System.Object data)
    {
        Debug.Log(LevelManager.GetAllLevel().Length);
        // At least one level must remain, so with a single level the removal is refused.
        if (LevelManager.GetAllLevel().Length <= 1)
        {
            return false;
        }
        else{
            return true;
        }

    }
    public static UI_ObjectSelectPanel_LevelData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_LevelData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(LevelData));
        return osp;
    }

    private bool SetInitLevelDataCondition()
    {
        if (rightClickNode.value is LevelData && !((LevelData)rightClickNode.value).isInit)
        {
            return true;
        }
        return false;
    }
    private void SetInitLevelData()
    {
        if (rightClickValue is LevelData)
        {
            GameData.GetInstance().lda.SetInitLevelData((LevelData)rightClickValue);
            // The previous initial node is refreshed first so it turns black, then the
            // right-clicked node, which turns magenta and becomes initLevelDataNode.
            if (initLevelDataNode)
            {
                UpdateLevelData(initLevelDataNode, (LevelData)initLevelDataNode.value);
            }
            UpdateLevelData(rightClickNode, (LevelData)rightClickValue);
        }
    }

    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().lda);
        RemoveRightClickBox(RCB_CLONE);
        AddRightClickBox("设为初始关卡", SetInitLevelData, SetInitLevelDataCondition);
        AddRightClickBox("设置关卡", SetLevelSize, SetLevelSizeCondition);
    }

    private bool SetLevelSizeCondition()
    {
        if (rightClickNode.value is LevelData)
        {
            return true;
        }
        return false;
    }
    private void SetLevelSize()
    {
        UI_GameEditor.GetInstance().lap.gameObject.SetActive(true);
        UI_GameEditor.GetInstance().lap.SetLevelData((LevelData)rightClickValue);
    }

}
