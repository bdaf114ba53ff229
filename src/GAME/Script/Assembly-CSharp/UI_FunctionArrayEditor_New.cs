/*
 * Shows one trigger as a tree with one group node each for events, conditions and actions; each
 * group's value is a FunctionDataArray. Double-clicking a group opens a function editor to add a
 * function, double-clicking a function revises it, and right-clicking a function offers delete.
 * The tree and the array are updated together. currentNode carries the clicked node into the
 * editor's later callback.
 */
using UnityEngine;

/// <summary>
/// 触发器的函数树：事件、条件、动作三组函数，双击组添加函数，双击函数修改
/// </summary>
public class UI_FunctionArrayEditor_New : MonoBehaviour
{
    public RectTransform nodeRt;
    public UI_ButtonNode rootNode;
    public UI_ButtonNodeArray bna;

    const string EVENT = "事件";
    const string CONDITION = "条件";
    const string ACTION = "动作";

    void Awake()
    {
        rootNode = UI_ButtonNode.CreateRoot(transform, "触发器");
        rootNode.canDelete = false;
        bna = gameObject.AddComponent<UI_ButtonNodeArray>();
        bna.SetRootNode(rootNode);
        rootNode.E_OnDoubleClick += OnDoubleClick;
        rootNode.E_OnRightClick += OnRightClick;
    }

    /// <summary>
    /// 用触发器的事件、条件、动作建立节点
    /// </summary>
    public void SetNodeTrigger(UI_ButtonNode node, TriggerData td)
    {
        bna.associateRt = nodeRt;
        // The node is cleared and rebuilt, so calling this again for another trigger replaces the
        // old groups.
        node.ClearArray(true);
        node.SetText(td.name);
        node.value = td;
        AddFunctionArrayNode(node, EVENT, td.eventData);
        AddFunctionArrayNode(node, CONDITION, td.conditionData);
        AddFunctionArrayNode(node, ACTION, td.actionData);
    }
    void AddFunctionArrayNode(UI_ButtonNode node, string name, FunctionDataArray fda)
    {
        UI_ButtonNode an = node.AddArray(name);
        an.value = fda;
        for (int i = 0; i < fda.fdArray.Length; i++)
        {
            an.Add(fda.fdArray[i].GetValueText(true, false), fda.fdArray[i]);
        }
    }

    //双击：组节点添加函数，函数节点修改函数
    UI_ButtonNode currentNode;
    void OnDoubleClick(UI_ButtonNode bn)
    {
        currentNode = bn;
        if (bn.value is FunctionDataArray)
        {
            // Passing null opens the editor for a new function. OnAddEnd then treats currentNode
            // as the group.
            CreateFunctionEditor(bn, OnAddEnd, null);
        }
        else if (bn.value is FunctionData)
        {
            CreateFunctionEditor(bn.parentNode, OnReviseEnd, (FunctionData)bn.value);
        }
    }
    void CreateFunctionEditor(UI_ButtonNode arrayNode, UI_FunctionEditor.D_Callback callback, FunctionData fd)
    {
        UI_FunctionEditor fe = UI_FunctionEditor.Create(callback, fd);
        // The group's display text doubles as its kind, so group names must stay equal to these
        // constants.
        fe.isEvent = arrayNode.GetText() == EVENT;
        fe.isCondition = arrayNode.GetText() == CONDITION;
    }
    void OnAddEnd(FunctionData fd)
    {
        FunctionDataArray fda = (FunctionDataArray)currentNode.value;
        // The new array replaces fda.fdArray, keeping the trigger data and the tree in step.
        fda.fdArray = Tool.ArrayAddObject(fda.fdArray, fd);
        currentNode.Add(fd.GetValueText(true, false), fd);
        rootNode.UpdateNode();
    }
    void OnReviseEnd(FunctionData fd)
    {
        FunctionDataArray fda = (FunctionDataArray)currentNode.parentNode.value;
        // Finds the old function in the array by reference and swaps in the edited one at the same
        // position.
        fda.fdArray[System.Array.IndexOf(fda.fdArray, currentNode.value)] = fd;
        currentNode.SetText(fd.GetValueText(true, false));
        currentNode.value = fd;
    }

    //右键：删除函数
    void OnRightClick(UI_ButtonNode bn)
    {
        if (bn.value is FunctionData)
        {
            currentNode = bn;
            // currentNode holds the right-clicked function until Delete is picked, and another
            // click changes it.
            UI_MiniSelectPanel.Create().Add("删除", DeleteFunction);
        }
    }
    void DeleteFunction()
    {
        FunctionDataArray fda = (FunctionDataArray)currentNode.parentNode.value;
        fda.fdArray = Tool.ArrayDeleteObject(fda.fdArray, (FunctionData)currentNode.value);
        currentNode.Delete(true);
    }
}
