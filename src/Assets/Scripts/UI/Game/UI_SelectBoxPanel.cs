/*
 * Menu panel that pauses the game while enabled and lists UI_SelectBox options, ten per page. Add
 * creates a box, links its navigation node into a ring with its neighbours and flags a refresh.
 * The next Update shows only the current page, adds previous and next page boxes once there are
 * more than ten, and appends the cancel box if one was requested. Clicking a page box changes the
 * page; any other box reports through E_OnSelect (unless it is the cancel box), and then the panel
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[FunctionClassInfo(Name = "选择框面板")]
public class UI_SelectBoxPanel : MonoBehaviour {

    RectTransform rt;

    public GridLayoutGroup grid;
    public UI_NodeManager nm;

    public Text label;

    List<UI_SelectBox> list = new List<UI_SelectBox>();

    /// <summary>
    /// Page size and the index of the first visible box; OnSelect moves sbIndex when paging.
    /// </summary>
    int sbLength = 10;
    int sbIndex = 0;

    [FunctionInfoAttribute(Name = "最后创建的选择框面板")]
    public static UI_SelectBoxPanel lastCreatedSelectBoxPanel;

    void Awake() {
        rt = GetComponent<RectTransform>();
    }

    void UpdateGrid() {
        // Cell width follows the panel width minus 40. Create calls this after Awake has cached
        // the RectTransform.
        grid.cellSize = new Vector2(rt.sizeDelta.x - 40f, grid.cellSize.y);
    }

    /// <summary>
    /// Pause and Recovery pair with enable and disable, so destroying the panel also resumes the
    /// game.
    /// </summary>
    void OnEnable() {
        Game.Pause();
    }

    void OnDisable() {
        Game.Recovery();
    }

    [FunctionInfoAttribute(Name = "创建", Text = "创建一个选择框面板，标题为·")]
    public static UI_SelectBoxPanel Create(string label) {
        GameObject ui = OBJ.CreateUI("UI/Game/UI_SelectBoxPanel", null);
        UI_SelectBoxPanel sbp = ui.GetComponent<UI_SelectBoxPanel>();

        UI_Panel.Create(sbp.transform, UI_Panel.PanelMode.Common);

		sbp.SetLabel(label);

        sbp.UpdateGrid();

        lastCreatedSelectBoxPanel = sbp;

        return sbp;
    }

    [FunctionInfoAttribute(Name = "设置标题", Text = "设置·的标题为·")]
    public void SetLabel(string label) {
        this.label.text = label;
    }

    [FunctionInfoAttribute(Name = "标题", Text = "·的标题")]
    public string GetLabel() {
        return label.text;
    }

    public delegate void D_OnSelect(UI_SelectBox sb);
    public D_OnSelect E_OnSelect;

    [FunctionInfoAttribute(Name = "添加", Text = "为·添加一个内容为·的选择框")]
    public UI_SelectBox Add(string str) {
        UI_SelectBox sb = UI_SelectBox.Create(grid.transform, this);
        sb.SetText(str);

        sb.index = list.Count;

        list.Add(sb);

        isUpdate = true;

        // Each new box becomes down/right of the previous one, and the previous one's up/left
        // points two back. For example, with three boxes, box 1 links up to 0 and down to 2.
        if (list.Count > 1) {
            list[list.Count - 2].node.down = list[list.Count - 1].node;
            list[list.Count - 2].node.right = list[list.Count - 1].node;

            if (list.Count > 2) {
                list[list.Count - 2].node.up = list[list.Count - 3].node;
                list[list.Count - 2].node.left = list[list.Count - 3].node;
            }
            

            list[list.Count - 1].node.up = list[list.Count - 2].node;
            list[list.Count - 1].node.left = list[list.Count - 2].node;
        }


        if (list.Count == 1) {
            nm.SetCurrentNode(list[0].node, false);
        }

        // Closes the ring: the first box wraps up/left to the last, and the last wraps down/right
        // to the first, so navigation loops.
        if (list.Count > 1) {
            list[0].node.up = list[list.Count - 1].node;
            list[0].node.left = list[list.Count - 1].node;

            list[list.Count - 1].node.down = list[0].node;
            list[list.Count - 1].node.right = list[0].node;
        }

        return sb;
    }

    bool isUpdate;
    void Update() {
        if (isUpdate) {
            for (int i = 0; i < list.Count; i++) {
                if (list[i] == cancelButton) {
                    continue;
                }

                // Hides boxes outside [sbIndex, sbIndex + sbLength); with sbIndex 10, only indices
                // 10 to 19 stay visible. The cancel box is never hidden here.
                if (i < sbIndex || i >= sbIndex + sbLength) {

                    list[i].gameObject.SetActive(false);
                }
                else {
                    list[i].gameObject.SetActive(true);

                }
            }

            // The page boxes are themselves added to list and counted in paging, and each is added
            // only once.
            if (list.Count > sbLength) {
                AddUp();
                AddDown();

                upButton.gameObject.SetActive(sbIndex > 0);
                downButton.gameObject.SetActive((list.Count - sbIndex) > sbLength);
            }

            // The cancel box is added after the page boxes, and nm's close event is wired to
            // Close.
            if (isAddCancel) {
                AddCanacel_();
                isAddCancel = false;
            }


            isUpdate = false;
        }
    }

    bool isAddCancel;
    UI_SelectBox cancelButton;
    public void AddCanacel() {
        isAddCancel = true;
        isUpdate = true;
    }

    void AddCanacel_() {
        cancelButton = Add("取消选择");
        cancelButton.SetButtonColor(new Color(0.75f, 0.75f, 0.75f, 0.5f));
        nm.E_OnClose += Close;
    }

    UI_SelectBox upButton;
    public void AddUp() {
        if (upButton != null) {
            return;
        }

        upButton = Add("上一页");

        upButton.SetButtonColor(new Color(0.75f, 0.75f, 0.75f, 0.5f));
        
        
    }

    UI_SelectBox downButton;
    public void AddDown() {
        if (downButton != null) {
            return;
        }

        downButton = Add("下一页");
        downButton.SetButtonColor(new Color(0.75f, 0.75f, 0.75f, 0.5f));
    }
    

    public void OnSelect(UI_SelectBox sb) {
        if (sb == downButton || sb == upButton) {
            if (sb == downButton) {
                // Next page: with 25 boxes, sbIndex 10 and sbLength 10, 10 is not more than 15, so
                // sbIndex becomes 20. From sbIndex 20, 10 > 5, so sbIndex clamps to 15.
                if (sbLength > list.Count - sbIndex) {
                    sbIndex = (list.Count - sbLength);
                }
                else {
                    sbIndex = sbIndex + sbLength;
                }
            }
            else if (sb == upButton) {
                // Previous page clamps at 0, e.g. sbIndex 5 goes to 0.
                if (sbIndex - sbLength < 0) {
                    sbIndex = 0;
                }
                else {
                    sbIndex = sbIndex - sbLength;
                }
            }

            // Update is called directly so visibility is current before focus moves. If the
            // clicked page box is now hidden, focus goes to the other page box.
            isUpdate = true;
            Update();

            if (sb == downButton) {
                if (downButton.gameObject.activeSelf) {
                    nm.SetCurrentNode(downButton.node, false);
                }
                else {
                    nm.SetCurrentNode(upButton.node, false);
                }
            }
            else if (sb == upButton) {
                if (upButton.gameObject.activeSelf) {
                    nm.SetCurrentNode(upButton.node, false);
                }
                else {
                    nm.SetCurrentNode(downButton.node, false);
                }
            }
        }
        else {
            // The cancel box is recognised by its text and closes the panel without raising
            // E_OnSelect.
            if (sb.GetText() != "取消选择") {
                if (E_OnSelect != null) {
                    E_OnSelect(sb);
                }
            }
            
            Close();
        }
    }

    [FunctionInfoAttribute(Name = "关闭", Text = "关闭·")]
    void Close() {
        Destroy(gameObject);
    }

    void OnClickUp() {
    }

    void OnClickDown() {
    }
}
