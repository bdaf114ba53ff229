/*
 * Lists every trigger in the game's trigger array by name only, without a sprite, under its
 * classification. Besides the inherited add, clone and delete actions, Init hooks a single-click
 * handler that passes the clicked trigger to the trigger editor. AddData passes a new or cloned
 * trigger's name through tda.SetTriggerDataName before its node is created, so the node shows the
 * name that call leaves.
 */
using UnityEngine;

public class UI_ObjectSelectPanel_TriggerData : UI_ObjectSelectPanel_Root
{
    public override void UpdateData()
    {
        base.UpdateData();
        foreach (var v in GameData.GetInstance().tda.GetAllDataArray<TriggerData>())
        {
            AddTriggerData(v);
        }
    }

    protected override void AddData(System.Object data)
    {
        //触发器名字不能重复
        GameData.GetInstance().tda.SetTriggerDataName((TriggerData)data, ((TriggerData)data).name);
        base.AddData(data);
        AddTriggerData((TriggerData)data);
    }
    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        base.UpdateData(bn, data);
        UpdateTriggerData(bn, (TriggerData)data);
    }
    private void AddTriggerData(TriggerData d)
    {
        var bn = rootNode.Add(d.name, d);
        UpdateTriggerData(bn, d);
    }
    private void UpdateTriggerData(UI_ButtonNode bn, TriggerData d)
    {
        bn.SetText(d.name);
        UpdateObjectData(bn, d);
    }

    public static UI_ObjectSelectPanel_TriggerData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_TriggerData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(TriggerData));
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().tda);
        // Removing first keeps one subscription across repeated Init calls.
        rootNode.E_OnClick -= OnClickNode;
        rootNode.E_OnClick += OnClickNode;
    }
    //单击触发器：在触发编辑器中编辑它
    private void OnClickNode(UI_ButtonNode bn)
    {
        // The as cast yields null when the clicked node holds no TriggerData.
        UI_GameEditor.GetInstance().tool.te.Set(bn.value as TriggerData);
    }
}
