/*
 * Fills the browser tree with every skill in the game's skill array. Each node shows the skill's
 * name and sprite and sits under its classification. Create attaches the component to the root
 * node's object and registers SkillData as the type the add action instantiates. Init points the
 * inherited add, clone and delete actions at the same skill array.
 */
using UnityEngine;

public class UI_ObjectSelectPanel_SkillData : UI_ObjectSelectPanel_Root
{
    public override void UpdateData()
    {
        base.UpdateData();
        foreach (var v in GameData.GetInstance().sda.GetAllDataArray<SkillData>())
        {
            AddSkillData(v);
        }
    }

    protected override void AddData(System.Object data)
    {
        base.AddData(data);
        AddSkillData((SkillData)data);
    }
    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        base.UpdateData(bn, data);
        UpdateSkillData(bn, (SkillData)data);
    }
    private void AddSkillData(SkillData d)
    {
        var bn = rootNode.Add(d.name, d);
        UpdateSkillData(bn, d);
    }
    private void UpdateSkillData(UI_ButtonNode bn, SkillData d)
    {
        bn.SetText(d.name);
        bn.SetSprite(d.GetSprite());
        UpdateObjectData(bn, d);
    }

    public static UI_ObjectSelectPanel_SkillData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_SkillData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(SkillData));
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().sda);
    }
}
