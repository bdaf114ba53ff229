/*
 * Lists the available items in GameData's ida collection, each node showing the item's name and
 * sprite. Create attaches the panel to the shared root node and registers ItemData as its type,
 * and Init binds it to ida. The base class's add and update calls are forwarded with the data cast
 * to ItemData, so both paths label a node the same way.
 */
using UnityEngine;


public class UI_ObjectSelectPanel_ItemData : UI_ObjectSelectPanel_Root
{
    public UI_ObjectSelectPanel_ItemData() : base()
    { }
    protected override void AddData(System.Object data)
    {
        base.AddData(data);
        AddItemData((ItemData)data);
    }
    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        base.UpdateData(bn, data);
        UpdateItemData(bn, (ItemData)data);
    }
    private void AddItemData(ItemData id)
    {
        var n = rootNode.Add(id.name, id);
        UpdateItemData(n, id);
    }
    private void UpdateItemData(UI_ButtonNode bn, ItemData id)
    {
        bn.SetSprite(id.GetSprite());
        bn.SetText(id.name);
        UpdateObjectData(bn, id);
    }
    public override void UpdateData()
    {
        base.UpdateData();
        var idArray = GameData.GetInstance().ida.GetAllAvailableDataArray<ItemData>();
        // The item count is logged on every full refresh.
        Debug.Log(idArray.Length + "_____");
        for (int i = 0; i < idArray.Length; i++)
        {
            var v = idArray[i];
            AddItemData(v);
        }
    }

    public static UI_ObjectSelectPanel_ItemData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_ItemData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(ItemData));
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().ida);
    }
}
