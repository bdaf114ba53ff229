/*
 * Popup that shows a RankingList as rows of UI_RankingListInfo and, in select mode, lets the user
 * tick rows and return them. Create spawns the prefab, optionally calls OpenSelect, then calls
 * Set, which adds one row per entry plus summary text rows. Rows that are toggled on join
 * SelectRLIList. The select button passes that list to E_OnSelect and then closes, and every close
 * raises E_OnClose.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_RankingList : MonoBehaviour {
    public Text labelText;

	public RectTransform gridRt;
	public Button closeButton;
    public Button selectButton;


	/// <summary>
	/// Created on first access through SelectRLIList, so a popup where nothing is ever selected
	/// never allocates it.
	/// </summary>
	List<UI_RankingListInfo> selectRLIList;
    List<UI_RankingListInfo> SelectRLIList {
        get {
            if (selectRLIList == null) {
                selectRLIList = new List<UI_RankingListInfo>();

            }

            return selectRLIList;
        }
    }

    void OnSelectRankingListInfo(UI_RankingListInfo rli) {
        if (rli.isSelect) {
            SelectRLIList.Add(rli);
        }
        else {
            SelectRLIList.Remove(rli);
        }
    }

    public event Data.D_Void E_OnClose;

    public delegate void D_OnSelect(List<UI_RankingListInfo> list);
    public event D_OnSelect E_OnSelect;

    RankingList rl;

    bool isOpenSelect;

    /// <summary>
    /// In select mode, only entries whose urec flag is set get the selection handler; the others
    /// are greyed and made unclickable. The handler is attached before Set(ci) so the row skips its
    /// top-three colouring.
    /// </summary>
    public UI_RankingListInfo Add(ClearanceInfo ci) {
        UI_RankingListInfo tri = UI_RankingListInfo.Create(gridRt);

        if (isOpenSelect) {
            if (ci.urec) {
                tri.De_OnSelect += OnSelectRankingListInfo;
            }
            else {
                tri.SetButtonActive(false);
            }
        }

        tri.Set(ci);
        tri.Set(this);

        return tri;
    }

    public UI_RankingListInfo Add(string text) {
        UI_RankingListInfo tri = UI_RankingListInfo.Create(gridRt);
        tri.SetText(text);
        return tri;
    }

	// Use this for initialization
	void Start () {
        XTween.CreateUIScale(gameObject, 0.5f);
        UI_Panel.Create(transform, UI_Panel.PanelMode.Common);
        closeButton.onClick.AddListener(OnClose);

        selectButton.onClick.AddListener(OnSelect);
	}

    public void Close() {
        OnClose();
    }

    void OnClose() {
        Destroy(gameObject);

        if (E_OnClose != null) {
            E_OnClose();
        }
    }

    void OnSelect() {
        if (E_OnSelect != null) {
            E_OnSelect(SelectRLIList);
            
        }

        OnClose();
    }

    void Callback(JsonTI jti) {
        Set(jti.rl);
    }

    public RankingList GetRankingList() {
        return rl;
    }

    void Set(RankingList rl) {
        if (rl == null) {
            return;
        }

        this.rl = rl;

        // Seven entries or fewer narrow the popup to width 250 and centre the grid at the top.
        if (rl.cis != null && rl.cis.Length > 0) {
            if (rl.cis.Length <= 7) {
                gridRt.GetComponent<GridLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
                GetComponent<RectTransform>().sizeDelta = new Vector2(250, GetComponent<RectTransform>().sizeDelta.y);
            }

            for (int i = 0; i < rl.cis.Length; i++) {
                Add(rl.cis[i]);
            }
        }
        
        Add("平均死亡 - " + rl.deathAVG);
        Add("平均时间 - " + rl.timeAVG);


        // A positive playerRanking shows the rank over the count, e.g. 3/40. Zero or below shows
        // only the count.
        if (rl.playerRanking > 0) {
            Add("你的排名 - " + rl.playerRanking + "/" + rl.count);
        }
        else {
            Add("排行人数 - " + rl.count);
        }

        if (rl.gid != null && !rl.gid.IsDefInfo()) {
            labelText.text = rl.gid.name + " - " + rl.gid.author;
        }
    }


	public static UI_RankingList Create(Transform parent, RankingList rl, bool isOpenSelect = false) {
		GameObject ui = OBJ.CreateUI("UI/Game/UI_RankingList", parent);
		UI_RankingList rel = ui.GetComponent<UI_RankingList>();


        // OpenSelect must run before Set so that Add sees isOpenSelect while it builds the rows.
        if (isOpenSelect) {
            rel.OpenSelect(-1);
        }

        rel.Set(rl);

		return rel;
	}

    public void OpenSelect(int count = -1) {
        // Moves the select button 40 units left and the close button 40 units right so the two sit
        // side by side.
        selectButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(-40, 0f);
        selectButton.gameObject.SetActive(true);
        selectButton.GetComponentInChildren<Text>().text = "选择";

        closeButton.GetComponent<RectTransform>().anchoredPosition += new Vector2(40, 0f);
        closeButton.GetComponentInChildren<Text>().text = "取消";


        isOpenSelect = true;
    }

    public void CloseSelect() {

    }
}
