/*
 * Shows the elements of an array as a flat list of button nodes under a root node, each labelled
 * with its index and value text. Awake builds the root, attaches the node-array behaviour and
 * loads a sample int array. Double-clicking a node that holds a VarData starts its edit, and when
 * the edit ends the last clicked node's label is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ArrayEditor : MonoBehaviour {

    public Transform rootNodeRt;

    UI_ButtonNode root;

    UI_ButtonNodeArray bna;

    void Awake()
    {
        root = UI_ButtonNode.CreateRoot(rootNodeRt, "Root");

        bna = gameObject.AddComponent<UI_ButtonNodeArray>();
        bna.SetRootNode(root);

        root.E_OnDoubleClick += OnDoubleClick;
        int[] array = new int[] { 1, 5, 3, 78, 1 };
        Set(array);

        
    }

    void OnDoubleClick(UI_ButtonNode bn)
    {
        if(bn.value!=null&&bn.value is VarData)
        {
            (bn.value as VarData).Set();
            (bn.value as VarData).SetCallback(OnSetVarDataEnd);
             
        }
    }

    void OnSetVarDataEnd()
    {
        // Only the last clicked node is refreshed, and only while it still holds a VarData.
        if (
            root.LastClickNode == null ||
            root.LastClickNode.value == null||!(root.LastClickNode.value is VarData))
        {
            return;
        }
        SetButtonNode(root.LastClickNode, root.LastClickNode.value as VarData);
    }

    public void Set(System.Array array)
    {
        // Existing nodes are cleared first, so each call replaces the list instead of appending to
        // it.
        root.ClearArray();
        for (int i = 0; i < array.Length; i++)
        {
            // Each element is wrapped in a constant VarData, and its node is marked as not
            // revisable.
            UI_ButtonNode bn = root.Add();
            bn.canRevise = false;
            VarData vd = new VarData();
            vd.Set(array.GetValue(i));
            vd.isConst = true;
            SetButtonNode(bn,vd);
        }
    }

    void SetButtonNode(UI_ButtonNode bn,VarData vd)
    {
        bn.value = vd;
        bn.SetText("[" + bn.GetIndex() + "]", vd.GetValueText());
    }

    void Save()
    {
        VarData[] vdArray = root.GetAllValue<VarData>();
        if (vdArray.Length <= 0)
            return;
        System.Array array = System.Array.CreateInstance(vdArray[0].GetType(), vdArray.Length);
    }

}
