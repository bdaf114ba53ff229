/*
 * Fills the browser tree with every unit in the game's unit array, each node showing the unit's
 * name and sprite under its classification. Create attaches the component to the root node's
 * object and registers UnitData for the add action. Init points the inherited add, clone and
 * delete actions at the same array.
 */
using UnityEngine;

public class UI_ObjectSelectPanel_UnitData : UI_ObjectSelectPanel_Root
{
    public override void UpdateData()
    {
        base.UpdateData();
        foreach (var v in GameData.GetInstance().uda.GetAllDataArray<UnitData>())
        {
            AddUnitData(v);
        }
    }

    protected override void AddData(System.Object data)
    {
        base.AddData(data);
        AddUnitData((UnitData)data);
    }
    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        base.UpdateData(bn, data);
        UpdateUnitData(bn, (UnitData)data);
    }
    private void AddUnitData(UnitData d)
    {
        var bn = rootNode.Add(d.name, d);
        UpdateUnitData(bn, d);
    }
    private void UpdateUnitData(UI_ButtonNode bn, UnitData d)
    {
        bn.SetText(d.name);
        bn.SetSprite(d.GetSprite());
        UpdateObjectData(bn, d);
    }

    public static UI_ObjectSelectPanel_UnitData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_UnitData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(UnitData));
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().uda);
    }
}
