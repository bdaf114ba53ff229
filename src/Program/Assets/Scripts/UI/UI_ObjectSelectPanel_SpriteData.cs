/*
 * Fills the browser tree with every sprite in the game's sprite array, each node showing the name
 * and image and sitting under its classification. Create attaches the component to the root node's
 * object and registers SpriteData for the add action. Init points the inherited add, clone and
 * delete actions at the same array.
 */
using UnityEngine;

public class UI_ObjectSelectPanel_SpriteData : UI_ObjectSelectPanel_Root
{
    public override void UpdateData()
    {
        // The base call clears the old nodes so a rebuild does not duplicate them.
        base.UpdateData();
        foreach (var v in GameData.GetInstance().spda.GetAllDataArray<SpriteData>())
        {
            AddSpriteData(v);
        }
    }

    protected override void AddData(System.Object data)
    {
        base.AddData(data);
        AddSpriteData((SpriteData)data);
    }
    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        base.UpdateData(bn, data);
        UpdateSpriteData(bn, (SpriteData)data);
    }
    private void AddSpriteData(SpriteData d)
    {
        var bn = rootNode.Add(d.name, d);
        UpdateSpriteData(bn, d);
    }
    private void UpdateSpriteData(UI_ButtonNode bn, SpriteData d)
    {
        bn.SetText(d.name);
        bn.SetSprite(d.GetSprite());
        UpdateObjectData(bn, d);
    }

    public static UI_ObjectSelectPanel_SpriteData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_SpriteData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(SpriteData));
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().spda);
    }
}
