/*
 * Lists the animation data in GameData's ada collection as nodes under a shared root button node,
 * each labelled with its name and, where one exists, a thumbnail. Create attaches the panel to the
 * root node and registers AnimationData as its type, and Init binds it to ada. The base class
 * calls AddData and UpdateData with plain objects, which are cast here and labelled through the
 * same method.
 */
using UnityEngine;

public class UI_ObjectSelectPanel_AnimationData : UI_ObjectSelectPanel_Root
{
    public UI_ObjectSelectPanel_AnimationData() : base()
    { }
    public override void UpdateData()
    {
        base.UpdateData();
        foreach (var v in GameData.GetInstance().ada.adArray)
        {
            AddAnimationData(v);
        }
    }

    protected override void AddData(System.Object data)
    {
        AddAnimationData((AnimationData)data);
    }
    protected override void UpdateData(UI_ButtonNode bn, System.Object data)
    {
        UpdateAniamtionData(bn, (AnimationData)data);
    }
    private void AddAnimationData(AnimationData ad)
    {
        var bn = rootNode.Add(ad.name, ad);
        UpdateAniamtionData(bn, ad);
    }
    private void UpdateAniamtionData(UI_ButtonNode bn, AnimationData ad)
    {
        bn.SetText(ad.name);
        // The thumbnail is the first sprite of the first aidArray entry; every null or empty step
        // is checked, so animations without frames keep whatever sprite the node already has.
        if (ad.aidArray != null && ad.aidArray.Length > 0 && ad.aidArray[0].GetSpriteArray() != null && ad.aidArray[0].GetSpriteArray().Length > 0)
        {
            bn.SetSprite(ad.aidArray[0].GetSpriteArray()[0]);
        }
        UpdateObjectData(bn, ad);
    }

    public static UI_ObjectSelectPanel_AnimationData Create(UI_ButtonNode rootNode)
    {
        var osp = rootNode.gameObject.AddComponent<UI_ObjectSelectPanel_AnimationData>();
        osp.rootNode = rootNode;
        osp.AddDataType(typeof(AnimationData));
        return osp;
    }
    protected override void Init()
    {
        base.Init();
        SetDataArray(GameData.GetInstance().ada);
    }
}
