/*
 * Shows the function-array editor for the chosen TriggerData. Set hides the panel for null.
 * Otherwise it hides the previous editor and shows one editor per trigger, building each on first
 * use and caching it in dic. Cached editors stay alive while hidden, so switching back keeps their
 * state. An info box appears the first time any trigger is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

//事件编辑器
public class UI_TriggerEditor : MonoBehaviour
{
    public RectTransform nodeRt;

    public RectTransform functionArrayNodeRt;
    //ButtonNode array
    UI_ButtonNode rootNode;
    UI_ButtonNodeArray bna;



    /// <summary>
    /// Read from GameData on each access.
    /// </summary>
    private TriggerDataArray tda { get { return GameData.GetInstance().tda; } }

    private void Start()
    {
        if (nodeRt == null) {
            return;
        }

    }
    public void SetRootNode(UI_ButtonNode rootNode) {
        this.rootNode = rootNode;
    }

    TriggerData currentTriggerData;
    UI_FunctionArrayEditor_New fae;
	Dictionary<TriggerData, UI_FunctionArrayEditor_New> dic = new Dictionary<TriggerData, UI_FunctionArrayEditor_New>();
	public void Set(TriggerData td) {
        if (td == null)
        {
            gameObject.SetActive(false);
            return;
        }
        else {
            gameObject.SetActive(true);
        }

        if (td == null) {
            currentTriggerData = null;
        }
        // Selecting the trigger already shown returns early, so its editor is not refreshed.
        if (currentTriggerData == td) {
            return;
        }
        currentTriggerData = td;


        if (fae  ) {
            fae.gameObject.SetActive(false);
        }

        if (currentTriggerData == null) {
            return;
        }

        if (dic.ContainsKey(currentTriggerData))
        {
            fae = dic[currentTriggerData];
            fae.gameObject.SetActive(true);
        }
        else
        {
            // New editors are parented under functionArrayNodeRt and bound to the trigger through
            // their root node.
            fae = new GameObject("FunctionArrayEditor").AddComponent<UI_FunctionArrayEditor_New>();
            fae.nodeRt = functionArrayNodeRt;
            fae.transform.SetParent(functionArrayNodeRt);
            fae.SetNodeTrigger(fae.rootNode, currentTriggerData);
            dic.Add(currentTriggerData, fae);
        }

        // Each showing puts the selection back on the root node and refreshes it.
        fae.bna.LastSelectedNode = fae.rootNode;
        fae.rootNode.UpdateNode();


        if (!createTestInfoEnd) {
            UI_InfoBox.Create("@<T_TELabel>", "@<T_TEText>");
            createTestInfoEnd = true;
        }

    }
    /// <summary>
    /// Static, so the info box appears once per run across all instances.
    /// </summary>
    static bool createTestInfoEnd = false;
}
