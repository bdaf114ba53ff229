/*
 * One row of the ranking popup, showing an entry's rank, name and time, or a single line of
 * summary text. A click either toggles selection and reports it through De_OnSelect, or, when no
 * handler is set, opens a menu to view the player or delete the entry. Deletion asks for
 * confirmation, then sends a "<DRLI>" request with the entry and the level id, and reports the
 * result in an info box.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RankingListInfo : MonoBehaviour {
    Image bottomImage;
    Button button;

    UI_RankingList rl;
    ClearanceInfo ci;

    public Text rankingText;
    public Text nameText;
    public Text timeText;

    public delegate void D_OnSelect(UI_RankingListInfo rli);
    public D_OnSelect De_OnSelect;
    public bool isSelect;

    bool closeClick;

    void Awake() {
        bottomImage = GetComponent<Image>();
        button = GetComponent<Button>();

        if (button != null) {
            button.onClick.AddListener(OnClick);
        }
    }

    void OnClick() {
        // Rows greyed by SetButtonActive ignore clicks entirely.
        if (closeClick) {
            return;
        }

        // With a handler set, the row toggles its background between translucent blue and white
        // before reporting the change.
        if (De_OnSelect != null) {
            isSelect = !isSelect;

            if (isSelect) {
                bottomImage.color = new Color(0f, 0.4f, 1f, 0.5f);
            }
            else {
                bottomImage.color = Color.white;
            }

            De_OnSelect(this);
        }
        else {
            // The menu opens only for entries that have a non-empty user id.
            if (ci != null && ci.u != null && ci.u.Length > 0) {
                UI_SelectBoxPanel ui = UI_SelectBoxPanel.Create("用户信息");

                ui.Add("查看信息");

                if (ci != null && rl != null) {
                    // Delete is offered to administrators, in the editor, or when the current user
                    // id matches the ranked level's user field.
                    if ((User.GetUserInfo() != null && User.GetUserInfo().isAdministrator) || Application.isEditor || (rl.GetRankingList() != null && rl.GetRankingList().gid != null && (rl.GetRankingList().gid.user == User.GetUserID()))) {
                        ui.Add("删除");

                        Debug.Log(ci.u);
                    }
                }

                ui.AddCanacel();

                ui.E_OnSelect += OnSelectBoxEnd;
            }
        }
    }

    void OnSelectBoxEnd(UI_SelectBox sb) {
        // Matches on the button text, so these strings must equal the ones added in OnClick.
        if (sb.GetText() == "删除") {
            UI_Confirmed.Create("确定这么做吗", "你确定要删除这个排名吗", OnDeleteRankingListInfo);
        }
        else if (sb.GetText() == "查看信息") {
            UI_UserPanel_New.Creator(ci.u);
        }
    }

    void OnDeleteRankingListInfo() {
        if (ci == null || rl == null || rl.GetRankingList() == null || rl.GetRankingList().gid == null) {
            return;
        }

        ClientControl.Send(new JsonTI() { type = "<DRLI>", ci = ci, content = rl.GetRankingList().gid.id }, OnDeleteRankingListInfoEnd);
    }

    void OnDeleteRankingListInfoEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("删除失败", "删除失败\n\n" + jti.GetErrorText());
        }
        else {
            UI_InfoBox.Create("删除成功", "删除成功\n重新载入后刷新");
        }
    }

    public static UI_RankingListInfo Create(Transform parent) {
        GameObject ui = OBJ.CreateUI("UI/Game/UI_RankingListInfo", parent);
        UI_RankingListInfo rli = ui.GetComponent<UI_RankingListInfo>();
        return rli;
    }

    public void Set(UI_RankingList rl) {
        this.rl = rl;
    }

	public void Set(ClearanceInfo ci) {
        this.ci = ci;

        if (ci != null) {
            // Ranks 1, 2 and 3 get gold, silver and bronze backgrounds, but only on clickable rows
            // with no selection handler. Other ranks keep the prefab colour.
            if (De_OnSelect == null && !closeClick) {
                if (ci.r == 1) {
                    bottomImage.color = new Color(1f, 0.84f, 0f);
                }
                else if (ci.r == 2) {
                    bottomImage.color = new Color(0.75f, 0.75f, 0.75f);
                }
                else if (ci.r == 3) {
                    bottomImage.color = new Color(0.75f, 0.67f, 0.43f);

                }
            }

			SetNameText (ci.n);
			SetRankingText (ci.r.ToString());
			// Time is shown with three decimals, e.g. 12.5 becomes 12.500.
			SetTimeText (ci.t.ToString("f3"));
		}
	}

    /// <summary>
    /// Summary rows blank the rank and time columns and show the text left-aligned in blue, allowed
    /// to run past the name column.
    /// </summary>
    public void SetText(string text) {
        SetRankingText(string.Empty);
        SetTimeText(string.Empty);
        SetNameText(text);
        nameText.alignment = TextAnchor.MiddleLeft;
        nameText.horizontalOverflow = HorizontalWrapMode.Overflow;
        nameText.color = Color.blue;
    }

    public void SetRankingText(string text) {
        rankingText.text = text;
    }

    public void SetNameText(string text) {
        nameText.text = text;
    }

    public void SetTimeText(string text) {
        timeText.text = text;
    }

	public string GetUserID(){
		if (ci != null) {
			return ci.u;
		}

		return null;
	}

    /// <summary>
    /// Greys out the background and all three texts and sets closeClick, so OnClick returns early
    /// from then on.
    /// </summary>
    public void SetButtonActive(bool be) {
        Color c1 = new Color(0.25f, 0.25f, 0.25f, 0.1f);
        Color c2 = new Color(0f, 0f, 0f, 0.25f);

        bottomImage.color = c1;
        nameText.color = c2;
        rankingText.color = c2;
        timeText.color = c2;

        closeClick = true;
    }
}
