/*
 * Shows level data as a button-node tree under levelSelectPanel. Double-clicking a node whose
 * value is LevelData selects that level through LevelManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LevelPanel : MonoBehaviour
{
    public RectTransform levelSelectPanel;

    private UI_ObjectSelectPanel_LevelData osp;

    private UI_ButtonNode rootNode;

    private UI_ButtonNodeArray bna;


    void Start()
    {
        rootNode = UI_ButtonNode.CreateRoot(levelSelectPanel, "关卡");
        bna = levelSelectPanel.gameObject.AddComponent<UI_ButtonNodeArray>();
        bna.SetRootNode(rootNode);
        bna.associateRt = levelSelectPanel;
        osp = UI_ObjectSelectPanel_LevelData.Create(rootNode);
        osp.canDoubleClickModifyDataName = false;

        rootNode.E_OnDoubleClick += SelectLevelData;
    }

    public void UpdateLevelData()
    {
        osp.LoadAllData();
    }

    /// <summary>
    /// Finds the node holding the current level's data and triggers its double click; nothing
    /// happens when no node holds that data.
    /// </summary>
    void SelectLevelData()
    {
        UI_ButtonNode node = osp.rootNode.Find(LevelManager.CurrentLevel.ld);
        if (node != null)
        {
            node.OnDoubleClick();
        }
    }

    void SelectLevelData(UI_ButtonNode bn)
    {
        if (bn.value is LevelData)
        {
            LevelManager.SelectLevel(LevelManager.GetLevel((LevelData)bn.value));   
        }
    }
}
