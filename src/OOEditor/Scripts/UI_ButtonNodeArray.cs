/*
 * Manages selection and sizing for a node tree. SetRootNode subscribes to the root's click and
 * size events. Each call adds handlers again, so call it once per root. Selection is an ordered
 * list whose last item is the last selected node. Selected nodes are tinted, and unselected ones
 * return to transparent white.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 节点树的数据：根节点、选中的节点、关联的内容区域
/// </summary>
public class UI_ButtonNodeArray : MonoBehaviour
{
    /// <summary>
    /// 根节点
    /// </summary>
    public UI_ButtonNode rootNode;
    /// <summary>
    /// 关联的内容区域（大小跟随节点树）
    /// </summary>
    public RectTransform associateRt;
    /// <summary>
    /// 选中的节点
    /// </summary>
    public List<UI_ButtonNode> selectedNodeList = new List<UI_ButtonNode>();

    public Color selectedColor = new Color(0.5f, 0.8f, 1f, 1f);

    /// <summary>
    /// 最后选中的节点
    /// </summary>
    public UI_ButtonNode LastSelectedNode
    {
        get
        {
            if (selectedNodeList.Count <= 0)
            {
                return null;
            }
            return selectedNodeList[selectedNodeList.Count - 1];
        }
        set
        {
            // Setting goes through SelectNode, so Ctrl still adds to the selection, and null
            // clears it.
            SelectNode(value);
        }
    }

    /// <summary>
    /// 设置根节点
    /// </summary>
    public void SetRootNode(UI_ButtonNode rootNode)
    {
        this.rootNode = rootNode;
        rootNode.E_OnClick += SelectNode;
        rootNode.E_OnUpdateSize += OnUpdateSize;
    }

    /// <summary>
    /// 选择节点，按住Ctrl时多选
    /// </summary>
    public void SelectNode(UI_ButtonNode bn)
    {
        if (!XInput.IsPressControlKey())
        {
            for (int i = 0; i < selectedNodeList.Count; i++)
            {
                // Destroyed nodes test false and are skipped before the list is cleared.
                if (selectedNodeList[i])
                {
                    selectedNodeList[i].SetColor(new Color(1, 1, 1, 0));
                }
            }
            selectedNodeList.Clear();
        }
        if (bn == null)
        {
            return;
        }
        // Removing before adding moves an already selected node to the end. With Ctrl held,
        // clicking a selected node keeps it selected and makes it the last.
        selectedNodeList.Remove(bn);
        selectedNodeList.Add(bn);
        bn.SetColor(selectedColor);
    }

    //节点树大小改变时，内容区域跟随
    void OnUpdateSize(Vector2 size)
    {
        if (associateRt)
        {
            // With no content area set, size changes are ignored.
            associateRt.sizeDelta = size;
        }
    }
}
