/*
 * Lists the available game backgrounds in GameData's gbda collection, each node showing the
 * background's name and its background sprite. Create attaches the panel to the shared root node
 * and registers GameBackgroundData as its type, and Init binds it to gbda. The base class's add
 * and update calls are passed on with the data cast to GameBackgroundData, so a node is labelled
 * the same way on both paths.
 */
using UnityEngine;

public class UI_ObjectSelectPanel_GameBackgroundData : UI_ObjectSelectPanel_Root
{
    public UI_ObjectSelectPanel_GameBackgroundData() : base()
    { }

    protected override void AddData(System.Object data)
    {
        base.AddData(data);
        AddGameBackgroundData((GameBackgroundData)data);
    }
    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        base.UpdateData(bn, data);
        UpdateGameBackgroundData(bn, (GameBackgroundData)data);
    }
    private void AddGameBackgroundData(GameBackgroundData gbd)
    {
        var bn = rootNode.Add(gbd.name, gbd);
        UpdateGameBackgroundData(bn, gbd);
    }
    private void UpdateGameBackgroundData(UI_ButtonNode bn, GameBackgroundData gbd)
    {
        bn.SetSprite(gbd.GetBGSprite());
        bn.SetText(gbd.name);
        UpdateObjectData(bn, gbd);
    }

    public override void UpdateData()
    {
        base.UpdateData();
        var gbdArray = GameData.GetInstance().gbda.GetAllAvailableDataArray<GameBackgroundData>();
        foreach (var v in gbdArray)
        {
            AddGameBackgroundData(v);
        }
    }

    public static UI_ObjectSelectPanel_GameBackgroundData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_GameBackgroundData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(GameBackgroundData));
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().gbda);
    }
}
