/*
 * Top tool bar that switches between editor panels. Start fills a UI_SelectPanel with entries and
 * locks some of them when a level is being edited. Selecting an entry hides the open editor and
 * shows the matching one, which is tracked in currentEditor. Leaving the object editor after unit
 * data has changed refreshes the placement categories.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Tool : MonoBehaviour
{
    public const string GAME_INFO = "游戏信息";
    public const string GAME_ATTRIBUTE = "游戏属性";
    public const string OBJECT_EDITOR = "数据编辑器";
    public const string LEVEL_EDITOR = "关卡编辑器";
    public const string TRIGGER_EDITOR = "触发编辑器";
    public UI_GameInfoEditor gi;
    public UI_ObjectEditor oe;
    public UI_LevelEditor le;
    public UI_TriggerEditor te;
    public GameObject currentEditor;
    public UI_SelectPanel sp;
    private void Start()
    {
        // Game info is locked in level-editing mode, and the object editor is locked there too
        // unless the level data allows it.
        UI_SelectFrame sf = sp.Add(GAME_INFO);
        if (GameData.GetInstance().Gatd.IsEditorLevel()) {
            sf.button.interactable = false;
        }
        



        sf = sp.Add(GAME_ATTRIBUTE);
        sf = sp.Add(OBJECT_EDITOR);
        if (GameData.GetInstance().Gatd.IsEditorLevel()&& (!GameData.GetInstance().Gatd.ead.canUseObjectEditor)) {
            sf.button.interactable = false;
        }

        sp.E_OnSelect += OnSelect;
    }
    /// <summary>
    /// Closes the current editor first, then selects the first entry whose value matches name; if
    /// none matches, nothing stays open.
    /// </summary>
    public void Open(string name) {
        OnSelect(null);//先关闭
        for (int i = 0; i < sp.List.Count; i++)
        {
            if (sp.List[i].value == name)
            {
                sp.Select(sp.List[i]);
                return;
            }
        }
    }
    void OnSelect(UI_SelectFrame sf) {
        if (currentEditor != null) {
            currentEditor.gameObject.SetActive(false);

            // Placement categories are refreshed only when leaving the object editor while one of
            // its unit-data change flags is set.
            if (currentEditor == oe.gameObject) {
                if (oe.osp.ospUnitData .isAddOrDeleteClassify|| oe.osp.ospUnitData.isAddOrDeleteData || oe.osp.ospUnitData.isUpdateData)
                {
                    UI_GameEditor.GetInstance().pop.UpdatePlaceClassify();
                }
            }

        }
        // A null frame only closes the current editor.
        if (sf == null) {
            currentEditor = null;
            return;
        }

        if (sf.value.Equals(GAME_INFO))
        {
            currentEditor = gi.gameObject;
        }
        else if (sf.value.Equals(GAME_ATTRIBUTE))
        {
            currentEditor = UI_GameEditor.GetInstance().oae.gameObject;
            // The shared attributes editor gets a fresh GameAttributeData as its baseline, then
            // the game's own attribute data with no array.
            UI_GameEditor.GetInstance().oae.SetInit(new GameAttributeData());
            UI_GameEditor.GetInstance().oae.Set(GameData.GetInstance().Gatd, null);
        }
        else if (sf.value.Equals(OBJECT_EDITOR))
        {
            currentEditor = oe.gameObject;
            // Flags the level-data list to reload each time the object editor opens, when that
            // list exists.
            if (oe.osp.ospLevelData) {
                oe.osp.ospLevelData.reload = true;
            }
        }
        else if (sf.value.Equals(LEVEL_EDITOR))
        {
            currentEditor = le.gameObject;
        }
        else if (sf.value.Equals(TRIGGER_EDITOR))
        {
            currentEditor = te.gameObject;
        }
        currentEditor.SetActive(true);
    }

    public void SelectEditor(string name) {
        sp.Select(name);
    }
}
