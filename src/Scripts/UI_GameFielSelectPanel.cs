/*
 * Runs a game-file browser panel that lists game folders from local disk or from a server, shows
 * details of the selected game, and lets the user download, delete, like, favorite, rank or pick
 * it. Choosing a category in sp_New goes through Load(type), which restores that category's
 * SaveData and then lists either local folders (Load, Load_Callback) or one server page
 * (Load_Server, Load_Server_Callback); search results reuse the same callback. Each entry added to
 * sp carries an obj, and OnSelect decides what to do from its runtime type: navigation markers,
 * directories, paging info or GameInfoData. Server replies arrive as ClientControl.Send callbacks,
 * and the SaveData in sd, saved to InternalData under its own key, is the shared state these paths
 * read and update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class UI_GameFielSelectPanel : MonoBehaviour {

    /// <summary>
    /// Default key of a new SaveData.
    /// </summary>
    public const string PLAYKEY      = "[LastSelectedGameData]";
    /// <summary>
    /// Key that LoadEditorKey reads SaveData from.
    /// </summary>
    public const string EDITORKEY    = "[LastSelectedGameData_Editor]";
    /// <summary>
    /// 存储显示模式
    /// </summary>
    public class SaveData {
        /// <summary>
        /// Root of the category; Load_Server and LoadGameDirectory compare the current path with it
        /// to decide whether to add a return entry.
        /// </summary>
        public string initPath;
		public string path;
        public string name;
        /// <summary>
        /// Start offset of the server page, sent as ggfo.index; Load_Server_New sets it from a
        /// paging entry.
        /// </summary>
        public int    index;

        /// <summary>
        /// Cached last listing reply. Load_Server reuses it when path, index, sort and page size
        /// all match, and OnClickLoadText clears it to force a new request.
        /// </summary>
        public JsonTI lastJTI;
        /// <summary>
        /// Last search conditions, used to refill the find panel and to resume search mode.
        /// </summary>
        public GameFileFindInfo lastGffi;

        /// <summary>
        /// Also the InternalData key this object is saved under; GetSaveData reloads when it
        /// differs from the requested type.
        /// </summary>
        public string key = PLAYKEY;

        public sortType st = sortType.Time;
    }

    /// <summary>
    /// Member values match sortDD option indices: OnSetSortDD casts the dropdown value directly and
    /// Load writes (int)defSort back, so reordering members changes which option means which sort.
    /// </summary>
    public enum sortType {
        None,
        Time,
        Download,
        Clearance,
        ClearanceRate,
        Like,
        Difficulty,
        Type,
        FileName,
        GameName,
        AuthorName,
    }

    public class ServerClassificationInfo {
        public string name;
        public string path;
    }

    /// <summary>
    /// obj of a previous or next page entry: index is the start offset to request and
    /// continueLoadDir is -1 for previous, 1 for next.
    /// </summary>
    private class ServerLoadInfo {
        public int index;
        public int continueLoadDir;
    }

    /// <summary>
    /// obj of the server entry; be turns true once ConnectionServer_ gets a reply, and only then
    /// does selecting the entry open the server listing.
    /// </summary>
    private class ConnectionServerInfo {
        public bool be;
    }

    public delegate void D_CallBack();
    public delegate void D_OnClickSelectButton(GameInfo gi);
    private delegate void D_OnDownEnd();

    /// <summary>
    /// 显示模式
    /// </summary>
    public enum ShowMode {
        /// <summary>
        /// 所有
        /// </summary>
        All,
        /// <summary>
        /// 只显示可以编辑的
        /// </summary>
        CanEdit,
    }


    public UnityEngine.UI.ScrollRect sr;
    private Scrollbar sc;
    public GridLayoutGroup grid;
    /// <summary>
    /// 游戏目录
    /// </summary>
    public RectTransform leftRt;
    /// <summary>
    /// 游戏文件
    /// </summary>
    public RectTransform rightRt;
    /// <summary>
    /// 选择目录
    /// </summary>
    public UI_SelectPanel sp;
    /// <summary>
    /// sp_New receives the category entries, sp the directories, games and paging entries of the
    /// current category.
    /// </summary>
    public UI_SelectPanel sp_New;
    public UI_NodeManager nm;

    public Text nameText;
    public Text describeText;
    public Image iconImage;
    public GameObject gameInfoPanel;
    public Button confirmButton;
    public Button downloadButton;
    public Button deleteButton;
    public Text downloadScheduleText;
    public Text loadText;
    public Text loadInfoText;

    public Text DTText;
    public Text CCRText;
    public Text WRText;

    public GameObject infoPanel;

    public Dropdown sortDD;
    public Button fileNameButton;
    public Button gameNameButton;
    public Button authorNameButton;
    public Button likeButton;
    public Text likeCountText;
    public Button disLikeButton;
    public Button aoButton;
    public Button rankingButton;
    public Button openFolderButton;
    public Text fileSizeText;

    /// <summary>
    /// Name of the selected game file; listing code compares against it to select the same game
    /// again after a reload, and it is saved as sd.name.
    /// </summary>
    private string currentSelectGameFileName;

    private List<System.IO.DirectoryInfo> directoryInfoList = new List<DirectoryInfo>();
    /// <summary>
    /// Every GameInfoData currently listed; OnSelect finds the selected one here by reference.
    /// </summary>
    private List<GameInfoData> gidList = new List<GameInfoData>();

    private GameInfo                    currentGameInfo = new GameInfo();
    private SaveData                    sd;

    private string                      path_;    
    /// <summary>
    /// Set by CreateFind; category entries, local and server listings and refresh are then skipped,
    /// so the panel shows search results only.
    /// </summary>
    private bool                        isFixedLookup = false;

    public event D_OnClickSelectButton  E_OnClickSelectButton;
	public event D_CallBack             E_OnClickCancelButton;

    private Vector2                     gridSize;

    private string                      lastType;

    /// <summary>
    /// 锁定的类型
    /// </summary>
    private string[]                    lockTypes;

    /// <summary>
    /// Navigation flags reset by GetSaveData per category: openServerDir adds the server entry at
    /// the local root, openReturnToRootDir adds a return-to-root entry on server pages, and
    /// openReturnDir allows up-one-level entries.
    /// </summary>
    private bool                        openServerDir = false;
    private bool                        openReturnToRootDir = false;
    private bool                        openReturnDir = true;

    /// <summary>
    /// Category names; they double as InternalData keys of each category's SaveData and as sp_New
    /// entry values.
    /// </summary>
    public const string TYPE_PLAYERCREATE = "玩家创作";//主页
    public const string TYPE_PLAYERCREATE_N = "最近更新";//右侧的最近更新
    public const string TYPE_PLAYERCREATE_NR = "新作推荐";//右侧的新作推荐
    public const string TYPE_PLAYERCREATE_R = "推荐";//右侧的推荐游戏
    public const string TYPE_OfficialGame = "官方游戏";  
    public const string TYPE_LOCALGAME = "本地游戏";
    public const string TYPE_DOWNLOAD = "下载完成";
    public const string TYPE_MYGAME = "我的游戏";
    public const string TYPE_SSGAME = "自选";
    public const string TYPE_FIND = "查找";
    
    /// <summary>
    /// Static, so ReType runs at most once per process even when the panel is created again.
    /// </summary>
    private static bool isReType = false;

    private string LAST_TYPE_KEY = "[LastType]";

    private ServerClassificationInfo[] scis;

    private ShowMode sm;

    private bool isLoad_Server;

    /// <summary>
    /// Direction of the current page request: 1 after a next-page entry, -1 after a previous-page
    /// entry, 0 otherwise. Load_Server_Callback uses it to pick the focused entry and then resets
    /// it to 0.
    /// </summary>
    public int continueLoadDir;

    private bool isFind = false;

    private GameFileFindInfo gffi;

    private bool loadTextActive = false;

    /// <summary>
    /// Timer that shows loadText one second after a load starts; SetLoadTextActive pauses and
    /// rewinds it when loading ends.
    /// </summary>
    private Timer loadTextTimer;

    private Color returnTextColor = new Color(0, 1, 1);
    private Color findTextColor = new Color(0, 0, 0);

    private static string[] gameDifficultyArray;

    private Timer loadTimer;

    private UI_SelectFrame serverSF;

    private GameArchiveData gad;

    private Rect gotoRect;

    /// <summary>
    /// gotoSF is the entry GoTo clicks once and scrolls to; gotoSF_ is the entry last focused by
    /// keys, which GoTo prefers as the scroll target.
    /// </summary>
    private UI_SelectFrame gotoSF;

	private UI_SelectFrame gotoSF_;

    private Timer  updateScrollbar;

    private string serverPath;

    /// <summary>
    /// 用于显示查询面板
    /// </summary>
    private UI_GameFileFindPanel gffp;

    private GameData gd;

    private GameInfoData currentGameInfoData;

    /// <summary>
    /// Delay timer for server detail requests; see OnSelectGameFile_Server.
    /// </summary>
    private Timer timer;

    /// <summary>
    /// Set by OpenConfirmButton; only then does the confirm button appear after server details
    /// arrive.
    /// </summary>
    private bool openConfirmButton;

    private string serverDefPath = "X:\\DataBase\\GF";
    private string serverDefPath_NR = "X:\\DataBase\\GF\\新作推荐";
    private string serverDefPath_R = "X:\\DataBase\\GF\\推荐";
    private string serverDefPath_N = "X:\\DataBase\\GF\\审核中的游戏";
    /// <summary>
    /// Games per server page; sent as ggfo.count, used as the default count in Load_Find and part
    /// of the cache match in Load_Server.
    /// </summary>
    private int  loadServerGameFileCount = 12;

    private ServerGameInfo currentServerGameInfo;

    private D_OnDownEnd De_OnDownEnd;
    private string downloadFilePath;

    /// <summary>
    /// Percent text of the last written download chunk; ReadContentSchedule appends the progress of
    /// the running chunk to it.
    /// </summary>
    private string downloadSchedule;

    private UI_RankingList rl;

    private Color defServerGameNameColor = Color.white;

    private static bool administratorOptionsTips;

    private const string AO_ADDTYPE = "添加分类";
    private const string AO_TYPE    = "分类";
    private const string AO_DELETE  = "删除";
    private const string AO_FAV     = "收藏";
    private const string AO_CFAV    = "取消收藏";
    private const string AO_CANCEL  = "取消";

    /// <summary>
    /// 用于排序的列表
    /// </summary>
    private List<UI_GameFileSelectFrame> sortList = new List<UI_GameFileSelectFrame>();


    /// <summary>
    /// When set before Start runs, the panel deletes the per-category saved data once and clears
    /// the flag.
    /// </summary>
    public static bool isClearSaveData = false;

    private Color defUpdateServerGameListTextColor = new Color(1, 1, 1, 0);
    /// <summary>
    /// Pull-to-refresh hint created by ServerUpdateText; updateServerGameListTime grows by 4 per
    /// second while the list is pulled down, so the hint reaches full opacity and arms a refresh
    /// after 0.25 s.
    /// </summary>
    private Text serverUpdateText;
    //更新服务器游戏列表专用
    private float updateServerGameListTime;

    /// <summary>
    /// True while a server listing request is pending; Update ignores pull-to-refresh during that
    /// time.
    /// </summary>
    private bool isLoadServerGameList;

    /// <summary>
    /// Builds the panel through Create, then marks it as fixed lookup and runs the search at once.
    /// The flag is set in the creating frame, before Unity calls Start, so Start skips choosing a
    /// category.
    /// </summary>
    public static UI_GameFielSelectPanel CreateFind(GameFileFindInfo gffi, D_OnClickSelectButton callback) {
        var tmp = Create(callback);
        tmp.isFixedLookup = true;
        tmp.gameInfoPanel.gameObject.SetActive(false);
        tmp.Load_Find(gffi);
        return tmp;
    }

	/// <summary>
	/// Instantiates the panel prefab via OBJ.CreateUI and subscribes callback to
	/// E_OnClickSelectButton, which OnClickSelectButton raises with the chosen GameInfo.
	/// </summary>
	public static UI_GameFielSelectPanel Create(D_OnClickSelectButton callback) {
		UI_GameFielSelectPanel res = OBJ.CreateUI("UI/UI_GameFileSelectPanel", null).GetComponent<UI_GameFielSelectPanel>();
		res.E_OnClickSelectButton += callback;
		return res;
	}

    /// <summary>
    /// 服务器更新文本
    /// </summary>
    private Text ServerUpdateText {
        // Created on first use: a Text under loadText's parent, 210 units up, copying loadText's
        // size, font and alignment.
        get {
            if(serverUpdateText == null) {
                GameObject obj = new GameObject("ServerUpdateText", new System.Type[] { typeof(RectTransform), typeof(Text) });
                obj.transform.SetParent(loadText.transform.parent, false);
                serverUpdateText = obj.GetComponent<Text>();
                serverUpdateText.rectTransform.anchoredPosition = new Vector2(0, 210);
                serverUpdateText.rectTransform.sizeDelta = loadText.rectTransform.sizeDelta;
                serverUpdateText.font = this.loadText.font;
                serverUpdateText.fontSize = 18;
                serverUpdateText.alignment = loadText.alignment;
                serverUpdateText.text = "即将刷新游戏列表...";
            }
            return serverUpdateText;
        }
    }

    /// <summary>
    /// 服务器路径
    /// </summary>
	private string path {
        get {
            return path_;
        }

        // Mirrors the value into sd.path so it is saved with the category; sd must be non-null
        // when path is assigned. Start writes path_ directly instead.
        set {
			path_ = value;
			sd.path = path;
        }
    }
    /// <summary>
    /// Keeps the grid cells as wide as leftRt, also after a resize.
    /// </summary>
    void Update() {
        if (gridSize.x != leftRt.rect.size.x) {
            this.grid.cellSize = new Vector2(this.leftRt.rect.size.x, this.grid.cellSize.y);
            gridSize = grid.cellSize;
        }

        // Load_Server requested by the sort dropdown runs here, in the next frame, once per
        // request.
        if (isLoad_Server) {
            this.Load_Server();
            isLoad_Server = false;
        }
        #region 更新刷新服务器游戏列表
        // Pull-to-refresh: outside search, with the dropdown visible, no listing pending and
        // loadText hidden, dragging the list more than 50 units down fades the hint in; releasing
        // the mouse after 0.25 s resets the scroll and reloads from the server.
        if (sd != null && sd.key != TYPE_FIND) {
            if (!isLoadServerGameList && sortDD.gameObject.activeSelf && !loadText.gameObject.activeSelf) {
                if (grid.transform.GetComponent<RectTransform>().anchoredPosition.y < -50) {
                    updateServerGameListTime += Time.deltaTime * 4;
                    if (updateServerGameListTime >= 1) {
                    } else {
                        ServerUpdateText.color = Color.Lerp(defUpdateServerGameListTextColor, Color.white, updateServerGameListTime);
                    }

                    // GetMouseButtonUp(0) is true only in the frame of release, so one release
                    // triggers one refresh.
                    if (Input.GetMouseButtonUp(0) && updateServerGameListTime >= 1) {
                        updateServerGameListTime = 0;
                        grid.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                        ServerUpdateText.gameObject.SetActive(false);
                        OnClickLoadText();
                    } else {
                        ServerUpdateText.gameObject.SetActive(true);
                    }

                } else {
                    // Dragging back above the threshold hides the hint and restarts the 0.25 s
                    // wait.
                    if (serverUpdateText != null && serverUpdateText.gameObject.activeSelf) {
                        ServerUpdateText.gameObject.SetActive(false);
                        updateServerGameListTime = 0;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Replaces sd with the data saved under EDITORKEY, or with a new one keyed EDITORKEY and
    /// rooted at Data.GameFileSavePath.
    /// </summary>
    public void LoadEditorKey() {
        sd = InternalData.Load<SaveData>(EDITORKEY);
        if (sd == null) {
            sd = new SaveData();
            sd.key = EDITORKEY;
            sd.path = Data.GameFileSavePath;
        }
    }

    /// <summary>
    /// Deletes the saved data of each category constant and the cached server category list; the
    /// PLAYKEY and EDITORKEY entries are kept.
    /// </summary>
    private void ClearSaveData() {
        InternalData.Delete(TYPE_PLAYERCREATE);
        InternalData.Delete(TYPE_PLAYERCREATE_N);
        InternalData.Delete(TYPE_PLAYERCREATE_NR);
        InternalData.Delete(TYPE_PLAYERCREATE_R);
        InternalData.Delete(TYPE_OfficialGame);
        InternalData.Delete(TYPE_LOCALGAME);
        InternalData.Delete(TYPE_DOWNLOAD);
        InternalData.Delete(TYPE_MYGAME);
        InternalData.Delete(TYPE_SSGAME);
        InternalData.Delete(TYPE_FIND);
        InternalData.Delete(SAVE_KEY_SCIS);
    }

    /// <summary>
    /// Returns the SaveData of a category, loading it from InternalData only when sd belongs to
    /// another key, so repeated calls for the same type keep unsaved changes. It then resets the
    /// navigation flags and fills path and initPath: server categories from scis, local ones from
    /// Data paths. For TYPE_FIND it also restores the last search.
    /// </summary>
    public SaveData GetSaveData(string type) {
        // A null type falls back to the local games category.
        if(type == null) {
            type = TYPE_LOCALGAME;
        }
        if (sd == null || sd != null && sd.key != type) {
            sd = InternalData.Load<SaveData>(type);
            if (sd == null) {
                sd = new SaveData();
                sd.key = type;
            }
        }

        Debug.Log(sd.key);

        openServerDir = false;
        openReturnDir = true;
        openReturnToRootDir = false;

        // A server category keeps a saved path but always gets its root from scis as initPath.
        if(scis != null) {
            for (int i = 0; i < scis.Length; i++) {
                if (scis[i].name == type) {
                    if (sd.path == null) {
                        sd.path = scis[i].path;
                    }
                    sd.initPath = scis[i].path;
                }
            }
        }

        // TYPE_DOWNLOAD and TYPE_MYGAME always reset to their fixed folder; the local, official
        // and self-selected categories keep a saved path.
        if (type == TYPE_LOCALGAME) {
            if (sd.path == null) {
                sd.path = Data.GameFilePath;
                sd.initPath = sd.path;
            }
        } else if (type == TYPE_DOWNLOAD) {
            sd.path = Data.ServerDownloadPath;
            sd.initPath = sd.path;
        }else if (type == TYPE_OfficialGame) {
			if(sd.path == null) {
				sd.path = Data.GameFilePath_Official;
			}
			// Official games get no up-one-level entry.
			openReturnDir = false;
		}else if (type == TYPE_MYGAME) {
			sd.path = Data.GameFileSavePath;
			sd.initPath = sd.path;
		} else if (type == TYPE_SSGAME) {//自选
            if (sd.path == null) {
                sd.path = Data.GameFilePath;
            }
            openServerDir = true;
            openReturnToRootDir = true;
        }

        isFind = false;
        // A cached reply wins: Load_Find(null) draws only the find entry, the cached listing is
        // appended to it, and gffi is restored so paging continues the same search.
        if (type == TYPE_FIND) {
            if (sd.lastJTI != null) {
                this.Load_Find(null);
                if (sd.lastGffi != null) {
                    gffi = sd.lastGffi;
                }
                Load_Server_Callback(sd.lastJTI);
            } else if (sd.lastGffi != null) {
                this.Load_Find(sd.lastGffi);
            } else {
                this.Load_Find(null);
            }
        } else {
            // Leaving search mode closes the find panel if one exists.
            if (gffp) {
                gffp.Close();
            }
        }

        return sd;
    }

    /// <summary>
    /// Sort stored per category in sd; None while no SaveData exists, and writes are dropped then.
    /// </summary>
    private sortType defSort {
        get {
            if (sd != null) {
                return sd.st;
            }
            return sortType.None;
        }
        set {
            if (sd != null) {
                sd.st = value;
            }
        }
    }

    /// <summary>
    /// The dropdown index is cast straight to sortType; the reload is deferred to Update through
    /// isLoad_Server.
    /// </summary>
    private void OnSetSortDD(int value) {
        sortType st = sortType.None;
        st = (sortType)value;
        defSort = st;
        isLoad_Server = true;
    }

    /// <summary>
    /// Only string-valued category entries load; the choice is also stored in PlayerPrefs so Start
    /// can reopen it next time.
    /// </summary>
    private void OnSelectType(UI_SelectFrame sf) {
        if (sf.obj is string) {
            string type = (string)sf.obj;
            Load(type);
            lastType = type;
            PlayerPrefs.SetString(LAST_TYPE_KEY, lastType);
        }
    }

    /// <summary>
    /// When lockTypes is non-empty only types listed there get an entry, and fixed-lookup panels
    /// get none. A null value makes the entry non-interactable.
    /// </summary>
    private void AddTypeSF(string type, string value) {
        bool be = true;
        if (lockTypes != null && lockTypes.Length > 0) {
            be = false;
            for (int i = 0; i < lockTypes.Length; i++) {
                if (type == lockTypes[i]) {
                    be = true;
                    break;
                }
            }
        }

        if (!isFixedLookup && be) {
            var sf = this.sp_New.Add(type, value);
            if (value == null) {
                sf.SetInteractable(false);
            }
            if (sf.text) {
                sf.text.rectTransform.offsetMax = new Vector2(-5, -5);
                sf.text.rectTransform.offsetMin = new Vector2(5, 5);
            }
        }
    }

    /// <summary>
    /// Deletes one PlayerPrefs key and sets the static flag; Start calls this only when
    /// Data.isNewVer is set and it has not run yet.
    /// </summary>
    private void ReType() {
        if (PlayerPrefs.HasKey(TYPE_PLAYERCREATE_NR)) {
            PlayerPrefs.DeleteKey(TYPE_PLAYERCREATE_NR);
        }
        isReType = true;
    }

    private void OnClickNameButton() {
        if (currentGameInfoData != null) {
            UI_UserPanel_New.Creator(currentGameInfoData.user);
        }
    }

	/// <summary>
	/// Order matters: listeners and cached category entries are set up before a category is chosen.
	/// The first choice is lockTypes[0], else the last chosen type, else TYPE_PLAYERCREATE; server
	/// categories arrive one second later and may rebuild the entries.
	/// </summary>
	private void Start () {
        nameText.gameObject.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickNameButton);

        // Clears the detail panel before anything is listed.
        OnSelect(null);
        if (isClearSaveData) {
            ClearSaveData();
            isClearSaveData = false;
        }

        if(Data.GamePlatform == GamePlatform.Phone) {
            openFolderButton.gameObject.SetActive(false);
        }

        likeButton.onClick.AddListener(OnClickLikeButton);
        disLikeButton.onClick.AddListener(OnClickDisLikeButton);
        aoButton.onClick.AddListener(OnClickAdministratorOptions);
        rankingButton.onClick.AddListener(this.OnClickRankingButton);

        if (sr) {
            sc = sr.GetComponentInChildren<Scrollbar>();
        }

        //通过版本判断来重制选项
        if (Data.isNewVer && !isReType) {
            ReType();
        }

        sp_New.E_OnSelect += OnSelectType;

        sortDD.onValueChanged.AddListener(OnSetSortDD);

        Timer.Create(LoadClassificationFromServer, 1);
        AddAllTypeSF();

        loadText.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickLoadText);
        loadInfoText.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickLoadInfoText);

        if (Data.GamePlatform == GamePlatform.Phone) {
            grid.cellSize = new Vector2(grid.cellSize.x, 37.5f);
        }
        path_ = Data.GameFilePath;

		sp.E_OnSelect += OnSelect;
        sp.autoSelect = false;

        downloadButton.onClick.AddListener(OnClickDownloadButton);

        deleteButton.onClick.AddListener(OnClickDeleteButton);

        this.nm.E_OnUseKeySelectNode    += OnUseKeySelectNode;
        this.nm.E_OnUseKeyConfirmNode   += OnUseKeyConfirmNode;

        this.nm.E_OnClose += Close;

        // SetType does nothing when no entry matches, e.g. a saved server category that is not in
        // the cached list yet.
        if (!isFixedLookup && this.sp_New.GetCurrentSelectFrame() == null) {
            if (lockTypes != null && lockTypes.Length > 0) {
                SetType(lockTypes[0]);
            } else if (PlayerPrefs.HasKey(LAST_TYPE_KEY)) {
                SetType(PlayerPrefs.GetString(LAST_TYPE_KEY));
            } else {
                SetType(TYPE_PLAYERCREATE);
            }
        }
    }

    private void DeleteAllTypeSF() {
        sp_New.Clear();
    }

    private void AddAllTypeSF() {
        // Server categories from the cached list come first, then the four fixed local categories;
        // the list stays in scis for GetSaveData.
        scis = InternalData.Load<ServerClassificationInfo[]>(SAVE_KEY_SCIS);
        if (scis != null) {
            for (int i = 0; i < scis.Length; i++) {
                AddTypeSF(scis[i].name, scis[i].name);
            }
        }
        AddTypeSF(TYPE_LOCALGAME, TYPE_LOCALGAME);
        AddTypeSF(TYPE_DOWNLOAD, TYPE_DOWNLOAD);
        AddTypeSF(TYPE_MYGAME, TYPE_MYGAME);
        AddTypeSF(TYPE_FIND, TYPE_FIND);
    }

    /// <summary>
    /// 从服务器加载分类
    /// </summary>
    private void LoadClassificationFromServer() {
        // Requests the server's category list one second after Start; the reply is handled by
        // LoadClassificationFromServerEnd.
        ClientControl.Send(new JsonTI { type = "[GDC]" }, LoadClassificationFromServerEnd);
    }
    private void LoadClassificationFromServerEnd(JsonTI jti) {
        if (jti.scis != null) {
            AddServerClassification(jti.scis);
        }
    }
    private const string SAVE_KEY_SCIS = "[SCIS]";

    /// <summary>
    /// 保存服务器分类
    /// </summary>
    /// <param name="nscis"></param>
    private void AddServerClassification(ServerClassificationInfo[] nscis) {
        // Rebuilds the category entries only when the received list differs from the cached one in
        // length, order, name or path; e.g. old [A, B] and new [B, A] differ at index 0 and
        // rebuild. The new list is saved before AddAllTypeSF reloads it, and the first entry is
        // selected if none is.
        if (nscis == null) {
            return;
        }
        bool bo = false;
        if (scis != null) {
            if (scis.Length != nscis.Length) {
                bo = true;
            } else {
                for (int i = 0; i < scis.Length; i++) {
                    if (scis[i] == null || scis[i].name != nscis[i].name || scis[i].path != nscis[i].path) {
                        bo = true;
                        break;
                    }
                }
            }
        } else {
            bo = true;
        }

        if (bo) {
            DeleteAllTypeSF();
            InternalData.Save(SAVE_KEY_SCIS, nscis);
            AddAllTypeSF();
            if(sp_New.GetCurrentSelectFrame() == null && sp_New.GetSelectFrameCount() > 0) {
                sp_New.Select(0);
            }
        }
    }

    /// <summary>
    /// 设置查看类型
    /// </summary>
    private void SetType(string type) {
        // Simulates a click on the first entry whose value equals type, which then runs
        // OnSelectType.
        for (int i = 0; i < sp_New.List.Count; i++) {
            if (sp_New.List[i].obj is string && (string)sp_New.List[i].obj == type) {
                sp_New.List[i].OnClick();
                break;
            }
        }
    }

    /// <summary>
    /// 设置锁定类型
    /// </summary>
    /// <param name="types"></param>
    public void SetLockType(string[] types) {
        this.lockTypes = types;
    }
    
    public void SetShowMode(ShowMode sm) {
        this.sm = sm;
    }

    /// <summary>
    /// 加载游戏文件
    /// </summary>
	private void Load(string type) {
        // Saves the current category under its own key before GetSaveData swaps sd, so switching
        // categories keeps the previous state. The saved path then picks the source: one
        // containing Data.GameFilePath lists local folders, otherwise one containing DataBase
        // loads a server page on the next Update. Finally the dropdown shows the category's sort.
        ClientControl.Close(false);//每次加载关闭客户端
        isLoadServerGameList = false;
        if (sd != null) {
            InternalData.Save(sd.key, sd);
        }
        sd = this.GetSaveData(type);

        // Search mode was already started inside GetSaveData.
        if(type == TYPE_FIND) {
            return;
        }

        bool be = false;
        if (sd != null && sd.path != null && sd.path != string.Empty) {
            bool bo_1 = false;
            Debug.Log(sd.path);
            // Backslashes are turned into slashes first; e.g. with Data.GameFilePath "C:/G", the
            // path "C:\G\Sub" becomes "C:/G/Sub" and lists locally.
            if (sd.path.Replace("\\", "/").Contains(Data.GameFilePath)) {
                be = false;
            } else if (sd.path.Contains("DataBase")) {
                be = true;
            } else {
                be = false;
            }
            if (!bo_1) {
                path_ = sd.path;
                currentSelectGameFileName = sd.name;
            }
        }

        if (!be) {
            this.Load();
        } else {//从服务器加载
            serverPath = path;
            isLoad_Server = true;
        }

        if (sortDD.gameObject.activeSelf) {
            sortDD.value = (int)this.defSort;
        }
    }

    private void OnEnable() {
        // Each enabled panel creates its own GameData and registers it with
        // GameData.SetInstance_ED; OnDisable unregisters it and saves sd.
        if (gd == null) {
            gd = GameData.Create();
            GameData.SetInstance_ED(gd);
        }
    }

    private void OnDisable() {
        gd = null;
        GameData.SetInstance_ED(null);
        if (sd != null) {
            InternalData.Save(sd.key, sd);
        }
    }

    private void Load_Server() {
        // Lists one page of serverPath, defaulting to the category root. It clears the entries,
        // adds an up-one-level entry when not at the root (or a return-to-root entry for
        // categories that allow it), then reuses sd.lastJTI when path, index, sort and page size
        // all match, or sends a listing request answered in Load_Server_Callback.
        if (isFixedLookup) {
            return;
        }

        string serverDefPath = this.serverDefPath;
        if (sd != null) {
            serverDefPath = sd.initPath;
        }
        if (serverPath == null) {
            serverPath = serverDefPath;
        }

        sortDD.gameObject.SetActive(true);

        OnSelect(null);
        ClearSF();
		// serverPath is compared with slashes turned into backslashes, so both separator styles
		// match the root.
		if (serverPath.Replace("/", "\\") != serverDefPath && openReturnDir) {
			AddDirectorySF("[ 返回上一级 ]", "ServerReturn").SetTextColor(returnTextColor);
		} else if(openReturnToRootDir){
			AddDirectorySF("[ 返回 ]", "ReturnToRoot").SetTextColor(returnTextColor);
		}

        SetLoadTextActive(true);

        if (sd != null && sd.lastJTI != null && sd.lastJTI.ggfo != null && sd.lastJTI.ggfo.path == serverPath && sd.lastJTI.ggfo.index == sd.index && sd.lastJTI.ggfo.sort == this.sd.st.ToString() && sd.lastJTI.ggfo.count == loadServerGameFileCount) {
            Load_Server_Callback(sd.lastJTI);
        } else {
            JsonTI jti = new JsonTI();
            jti.type = "[GAGF]";
            jti.ggfo = new JsonTI.GetGameFileOptions();
            jti.ggfo.path = serverPath;

            if (sd != null) {
                jti.ggfo.index = sd.index;
            } else {
                jti.ggfo.index = 0;
            }

            jti.ggfo.count = loadServerGameFileCount;
            jti.ggfo.sort = this.defSort.ToString();
            // Marks the request pending so pull-to-refresh stays off until the callback clears the
            // flag.
            this.isLoadServerGameList = true;
            ClientControl.Send(jti, Load_Server_Callback).De_errorCallback += Load_Server_ErrorCallback;
        }
        this.AutoSelectNode();
    }

    /// <summary>
    /// 自动选择节点
    /// </summary>
    private void AutoSelectNode(bool ic = false) {
        // Gives key focus to the first entry when nothing has focus; ic is passed through to
        // SetCurrentNode.
        if (nm.currentNode == null && sp.List.Count > 0) {
            nm.SetCurrentNode(sp.List[0].GetComponent<UI_Node>(), ic);
        }
    }
    private void Load_Server_ErrorCallback(Exception ex) {
        UI_InfoBox.Create("连接服务器发生错误！", ex.Message);
    }

    /// <summary>
    /// 加载下一页的服务器游戏节点回调
    /// </summary>
    private void Load_Server_New(UI_SelectFrame sf, ServerLoadInfo sli) {
        // In search mode the page index goes to Load_Find; otherwise it is stored in sd.index and
        // the direction in continueLoadDir before reloading.
        if (gffi != null && isFind) {
            this.Load_Find(gffi, sli.index);
        } else {
            if (sd != null) {
                sd.index = sli.index;
            }
            continueLoadDir = sli.continueLoadDir;
            Load_Server();
        }
    }

    /// <summary>
    /// Appends server directories, a previous-page entry, the games and a next-page entry after the
    /// entries already added. Paging uses endIndex and maxCount: with 12 per page, endIndex 24, 12
    /// games and maxCount 30, the previous entry shows 12 and requests index 0, the next entry
    /// shows 6 and requests index 24. It then picks the focus, caches the reply in sd.lastJTI and
    /// clears the pending flag.
    /// </summary>
    private void Load_Server_Callback(JsonTI jti) {
		
        SetLoadTextActive(false);
        //用于记录那些节点是过去时代的节点
        int oldCount = sp.GetSelectFrameCount();

        gotoSF = null;
        if (jti != null && jti.gdia != null && jti.gdia.gdis != null) {
            for (int i = 0; i < jti.gdia.gdis.Length; i++) {
                var sf = AddDirectorySF(jti.gdia.gdis[i].GetName(), jti.gdia.gdis[i].fullPath);
            }
        }

		if (jti != null && jti.gfia != null && jti.gfia.gfis != null) {
            bool bo_1 = (jti.gfia.endIndex - jti.gfia.gfis.Length) > 0;//说明向前还有内容
            bool bo_2 = (jti.gfia.endIndex) < jti.gfia.maxCount;//说明向后还有内容

            // After moving forward (direction 1) focus lands at the top of the new page: on this
            // entry, or on the first game when there is none.
            if (bo_1) {
                var sf = AddContinueLoadSF("上一页 - (" + (jti.gfia.endIndex - jti.gfia.gfis.Length) + ")", jti.gfia.endIndex - jti.gfia.gfis.Length - loadServerGameFileCount, - 1);
                if(continueLoadDir == 1) {
                    this.nm.SetCurrentNode(sf.node);
                }
            }

            for (int i = 0; i < jti.gfia.gfis.Length; i++) {
                GameInfoData gid = jti.gfia.gfis[i].GetData<GameInfoData>(jti.gfia.gfis[i].gidJson);
                if (gid != null) {
                    gid.SetFileName(gid.id);
                    var sf = AddGameFileSF(gid);
                    // Games covered by RLA show its label instead of the sort value and are tinted
                    // purple.
                    if (jti.gfia.RLA != null && i < jti.gfia.RLA.Length) {
                        sf.SetSortText(jti.gfia.RLA[i]);
                        sf.SetColor(new Color(0.78f, 0.58f, 0.78f));
                        
                    } else {
                        var gfi = jti.gfia.gfis[i];
                        if (gfi != null && gfi.sgi != null) {
                            // Otherwise the label shows the value of the active sort; e.g.
                            // ClearanceRate with GetCR 0.456 shows "45%", since the percentage is
                            // truncated.
                            switch (this.defSort) {
                                case sortType.Time:
                                    sf.SetSortText(gfi.updateTime);
                                    break;
                                case sortType.Download:
                                    sf.SetSortText(gfi.sgi.downloadTimes.ToString());
                                    break;
                                case sortType.Clearance:
                                    sf.SetSortText(gfi.sgi.clearanceTimes.ToString());
                                    break;
                                case sortType.Like:
                                    sf.SetSortText(gfi.sgi.GetLike().ToString());
                                    break;
                                case sortType.ClearanceRate:
                                    sf.SetSortText((int)(gfi.sgi.GetCR() * 100) + "%");
                                    break;
                                case sortType.FileName:
                                    sf.SetSortText(gid.id);
                                    break;
                                case sortType.Difficulty:
                                    sf.SetSortText(GameFileFindInfo.GetEnumName(typeof(GameFileFindInfo.GameDifficulty), gid.gd));
                                    break;
                                case sortType.Type:
                                    sf.SetSortText(GameFileFindInfo.GetEnumName(typeof(GameFileFindInfo.GameType), gid.gt));
                                    break;
                            }
                        }
                    }
                    // Games without their own path are placed in the listed directory.
                    if (jti.gfia.gfis[i].path != null && jti.gfia.gfis[i].path != string.Empty) {
                        gid.SetFilePath(jti.gfia.gfis[i].path);
                    } else {
                        gid.SetFilePath(serverPath);
                    }

                    gid.SetServerFullPath(gid.GetFileFullPath());

                    sf.gfi = jti.gfia.gfis[i];
                    try {
                        // totalDays is the absolute age in days of updateTime; a time that cannot
                        // be parsed is logged and the field is left unchanged.
                        var t = DateTime.Now - Convert.ToDateTime(jti.gfia.gfis[i].updateTime);
                        float sx = (float)t.TotalDays;
                        sf.totalDays = Mathf.Abs(sx);
                    } catch (Exception ex) {
                        Debug.Log("转化时间发生错误！" + ex.Message);
                    }
                    gidList.Add(gid);
                    this.SetServerGSF(sf, gid);

                    // After moving back (direction -1) focus lands at the bottom: on the next-page
                    // entry, or on the last game when there is none.
                    if (!bo_1 && i == 0 && continueLoadDir == 1) {
                        gotoSF = sf;
                    } else if (!bo_2 && continueLoadDir == -1 && i == jti.gfia.gfis.Length - 1) {
                        gotoSF = sf;
                    }

                    // Without paging, the game selected before the reload is selected again.
                    if(continueLoadDir == 0 && currentSelectGameFileName != null && gid.GetFileName() == currentSelectGameFileName) {
                        gotoSF = sf;
                    }
                }
            }

            if (bo_2) {
                var sf = AddContinueLoadSF("下一页 - (" + (jti.gfia.maxCount - jti.gfia.endIndex) + ")", jti.gfia.endIndex, 1);
                if (continueLoadDir == -1) {
                    this.nm.SetCurrentNode(sf.node);
                }
            }
        }
        // Counts only entries added by this reply; e.g. a lone return entry plus zero results
        // gives 0 and shows the no-games text.
        int newCount = sp.GetSelectFrameCount() - oldCount;
        if (newCount <= 0) {
            ShowNullGameText();
        } else {
            HideNullGameText();
        }

        AutoSelectNode();

        // The layout is rebuilt first so GoTo reads the entry's final position.
        if (gotoSF != null) {
            //强制更新界面
            LayoutRebuilder.ForceRebuildLayoutImmediate(sr.content);

            GoTo();
        }
        continueLoadDir = 0;
        this.sp.NodeSort();
        isLoadServerGameList = false;
        if (this.sd != null) {
            sd.lastJTI = jti;
        }
    }

    /// <summary>
    /// Adds a dark-text paging entry whose obj carries the start index and direction.
    /// </summary>
    private UI_SelectFrame AddContinueLoadSF(string content, int index, int dir) {
        ServerLoadInfo sli = new ServerLoadInfo();
        sli.index = index;
        sli.continueLoadDir = dir;
        var sf = AddDirectorySF(content, sli);
        sf.SetTextColor(new Color(0.1f, 0.1f, 0.1f));
        return sf;
    }

    /// <summary>
    /// 查询游戏文件
    /// </summary>
    /// <param name="gffi"></param>
    /// <param name="index"></param>
    /// <param name="count"></param>
    private void Load_Find(GameFileFindInfo gffi, int index = 0, int count = -1) {
        // Shows the search entry (unless fixed lookup) and sends the conditions; with null
        // conditions nothing is requested. A negative count means one page of
        // loadServerGameFileCount, and paging options are sent only for a non-negative index and a
        // positive count. Results go through Load_Server_Callback like a server page.
        this.gffi = gffi;
        isFind = true;

        if (count < 0) {
            count = loadServerGameFileCount;
        }
        
        OnSelect(null);
        sortDD.gameObject.SetActive(false);
        ClearSF();
        if (!isFixedLookup) {
            AddDirectorySF("[ 查找游戏 ]", "Find").SetTextColor(findTextColor);
        }

        AutoSelectNode(true);
        if (gffi != null) {
            SetLoadTextActive(true);

            JsonTI jti = new JsonTI();
            jti.type = "[FAGF]";
            jti.gffi = gffi;
            if (index >= 0 && count > 0) {
                jti.ggfo = new JsonTI.GetGameFileOptions();
                jti.ggfo.index = index;
                jti.ggfo.count = count;
            }
            ClientControl.Send(jti, Load_Find_Callback);
            if (this.sd != null) {
                sd.lastGffi = gffi;
            }
        } else {

        }
    }

    private void Load_Find_Callback(JsonTI jti) {
        this.Load_Server_Callback(jti);
    }

    private void ShowNullGameText() {
        loadText.gameObject.SetActive(true);
        loadText.text = "没有找到游戏文件";
    }

    private void HideNullGameText() {
        loadText.gameObject.SetActive(false);
        this.loadText.text = "Loading...";
    }

    /// <summary>
    /// Hides loadText at once; starting a load arms the one-second timer, whose SetLoadTextActive_
    /// shows the text only if loading is still flagged, and ending a load pauses and rewinds it.
    /// </summary>
    private void SetLoadTextActive(bool be) {
        loadInfoText.text = "Loading...";
        loadText.gameObject.SetActive(false);
        loadTextActive = be;
        if (be == false) {
            if (loadTextTimer != null) {
                loadTextTimer.Pause();
                loadTextTimer.ReRemainingTime();
            }
        } else {
            if (loadTextTimer == null) {
                loadTextTimer = Timer.Create(SetLoadTextActive_, 1);
            } else {
                loadTextTimer.UnPause();
                loadTextTimer.ReRemainingTime();
            }
        }
    }

    /// <summary>
    /// 点击刷新按钮
    /// </summary>
    private void OnClickLoadText() {
        // Drops the cached reply and search before reloading so Load_Server must ask the server
        // again; does nothing in search or fixed-lookup mode.
        if (isFixedLookup || isFind) {
            return;
        }

        if (sd != null) {
            sd.lastJTI = null;
            sd.lastGffi = null;
        }
        ClientControl.Close(false);
        Load_Server();
    }

    /// <summary>
    /// Retries the detail request for the selected game after hiding the info text.
    /// </summary>
    private void OnClickLoadInfoText() {
        ClientControl.Close(false);
        loadInfoText.gameObject.SetActive(false);
        OnSelectGameFile_Server(currentGameInfoData);
    }

    private void SetLoadTextActive_() {
        loadText.gameObject.SetActive(loadTextActive);
    }

    #region 排序方法

    public void OnClickSort_AuthorName() {
        this.Sort(sortType.AuthorName);
    }
    
    public void OnClickSort_GameName() {
        this.Sort(sortType.GameName);
    }

    public void OnClickSort_FileName() {
        this.Sort(sortType.FileName);
    }

    public void OnClickSort_Difficulty() {
        this.Sort(sortType.Difficulty);
    }

    /// <summary>
    /// 游戏难度枚举数组
    /// </summary>
    private static string[] GameDifficultyArray {
        // Enum names are read once and cached for the lifetime of the process.
        get {
            if (gameDifficultyArray == null) {
                gameDifficultyArray = Enum.GetNames(typeof(GameFileFindInfo.GameDifficulty));
            }
            return gameDifficultyArray;
        }
    }

    /// <summary>
    /// Moves every game entry out of sp.List into sortList, clearing its label, then appends them
    /// back in the order chosen by st and calls sp.Sort. None leaves the list untouched.
    /// </summary>
    private void Sort(sortType st) {
        if(st == sortType.None) {
            return;
        }

        sortList.Clear();
        var list = sp.List;
        for (int i = 0; i < list.Count; i++) {
            if (list[i] is UI_GameFileSelectFrame) {
                UI_GameFileSelectFrame gfsf = (UI_GameFileSelectFrame)list[i];
                gfsf.SetSortText(string.Empty);
                this.sortList.Add(gfsf);
                // Removing while iterating, so i steps back to visit the element that shifted into
                // place.
                list.RemoveAt(i);
                i--;
            }
        }

        // Time: games with a nonzero age go back first, youngest first; games with totalDays 0
        // stay in sortList and the final loop appends them in their current order.
        if(st == sortType.Time) {
            for (int i = 0; i < sortList.Count; i++) {
                if(sortList[i].totalDays != 0) {
                    if(sortList[i].gfi != null) {
                        sortList[i].SetSortText(sortList[i].gfi.updateTime);
                    }
                    list.Add(sortList[i]);
                    sortList.RemoveAt(i);
                    i--;
                }
            }

            // Exchange sort over the whole list that swaps only pairs of game entries; e.g. ages
            // 3, 1, 2 end as 1, 2, 3.
            if(list.Count > 0) {
                for (int i = 0; i < list.Count; i++) {
                    for (int j = i + 1; j < list.Count; j++) {
                        if (list[i] is UI_GameFileSelectFrame && list[j] is UI_GameFileSelectFrame) {
                            UI_GameFileSelectFrame uGFF1 = (UI_GameFileSelectFrame)list[i];
                            UI_GameFileSelectFrame uGFF2 = (UI_GameFileSelectFrame)list[j];
                            if (uGFF1.totalDays > uGFF2.totalDays) {
                                var buff = list[i];
                                list[i] = list[j];
                                list[j] = buff;
                            }
                        }
                    }
                }
            }
        }

        // Download and ClearanceRate: sortList is put in descending order by exchange sort, labels
        // refreshed on each swap; entries without server info keep their slots. The final loop
        // then appends the whole list.
        if (st == sortType.Download || st == sortType.ClearanceRate) {
            for (int i = 0; i < sortList.Count; i++) {
                if (sortList[i].gfi != null && sortList[i].gfi.sgi != null) {
                    var t1 = sortList[i].gfi.sgi;
                    if (st == sortType.Download) {
                        sortList[i].SetSortText(t1.downloadTimes.ToString());
                    } else if (st == sortType.ClearanceRate) {
                        sortList[i].SetSortText((int)(t1.GetCR() * 100) + "%");
                    }
                    for (int j = i + 1; j < sortList.Count; j++) {
                        if (sortList[j].gfi != null && sortList[j].gfi.sgi != null) {
                            var t2 = sortList[j].gfi.sgi;
                            bool be = false;
                            if (st == sortType.Download) {
                                if (t1.downloadTimes < t2.downloadTimes) {
                                    be = true;
                                }
                            } else if (st == sortType.ClearanceRate) {
                                if (t1.GetCR() < t2.GetCR()) {
                                    be = true;
                                }
                            }

                            if (be) {
                                UI_GameFileSelectFrame buff = sortList[i];
                                sortList[i] = sortList[j];
                                sortList[j] = buff;
                                t1 = sortList[i].gfi.sgi;
                                if (st == sortType.Download) {
                                    sortList[i].SetSortText(t1.downloadTimes.ToString());
                                } else if (st == sortType.ClearanceRate) {
                                    sortList[i].SetSortText((int)(t1.GetCR() * 100) + "%");
                                }
                            }
                        }
                    }
                }
            }
        }

        // Difficulty: games are moved in the order of the GameDifficulty names, each labelled with
        // its display name; games matching no name follow at the end.
        if(st == sortType.Difficulty) {
            for (int i = 0; i < GameDifficultyArray.Length; i++) {
                for (int j = 0; j < sortList.Count; j++) {
                    if (sortList[j].GetGameDifficulty() == GameDifficultyArray[i]) {
                        string content = GameFileFindInfo.GetEnumName(typeof(GameFileFindInfo.GameDifficulty), sortList[j].GetGameDifficulty());
                        string sstr = null;
                        if(content != null) {
                            if(sstr == null) {
                                sstr = content;
                            } else {
                                sstr += " - " + content;
                            }
                        }
                        sortList[j].SetSortText(sstr);
                        list.Add(sortList[j]);
                        sortList.RemoveAt(j);
                        j--;
                    }
                }
            }
            for (int i = 0; i < sortList.Count; i++) {
                list.Add(sortList[i]);
            }
        } else {
            // Author, file and game name group equal values: the first remaining entry is moved,
            // then each later entry with the same value follows it, so authors A, B, A, C become
            // A, A, B, C. Other sorts keep the current order.
            for (int i = 0; i < sortList.Count; i++) {
                if(st == sortType.AuthorName) {
                    string content = sortList[i].GetAuthorName();
                    list.Add(sortList[i]);
                    sortList.RemoveAt(i);
                    for (int j = i; j < sortList.Count; j++) {
                        if (sortList[j].GetAuthorName() == content) {
                            list.Add(sortList[j]);
                            sortList.RemoveAt(j);
                            j--;
                        }
                    }
                    // Offsets the loop's i++, so i stays 0 and the next remaining entry is taken.
                    i--;
                } else if (st == sortType.FileName) {
                    string content = sortList[i].GetFileName();
                    sortList[i].SetSortText(content);
                    list.Add(sortList[i]);
                    sortList.RemoveAt(i);
                    for (int j = i; j < sortList.Count; j++) {
                        if (sortList[j].GetFileName() == content) {
                            sortList[j].SetSortText(content);
                            list.Add(sortList[j]);
                            sortList.RemoveAt(j);
                            j--;
                        }
                    }
                    i--;
                } else if (st == sortType.GameName) {
                    string content = sortList[i].GetGameName();
                    list.Add(sortList[i]);
                    sortList.RemoveAt(i);
                    for (int j = i; j < sortList.Count; j++) {
                        if (sortList[j].GetGameName() == content) {
                            list.Add(sortList[j]);
                            sortList.RemoveAt(j);
                            j--;
                        }
                    }
                    i--;
                } else {
                    list.Add(sortList[i]);
                    sortList.RemoveAt(i);
                    i--;
                }
            }
        }

        sp.Sort();
    }
    #endregion


    /// <summary>
    /// Marks a server game and looks for a local copy: first the AG_ folder with its id in the
    /// download path, then a game with the same id under the save path. When found it records
    /// LocalPath, prefixes "[New]" if the local ver is lower than the server's and colors the name
    /// green; otherwise LocalPath is cleared and the default color used.
    /// </summary>
    private void SetServerGSF(UI_GameFileSelectFrame sf, GameInfoData gid) {
        gid.IsLocatedOnTheServer = true;
        if (gid.id != null) {
            var dirPath = Data.ServerDownloadPath + "/AG_" + gid.id;
            var gfPath = Data.GameFileSavePath;
            bool be = IO.DirectoryExists(dirPath);
            GameInfoData g_gid = null;
            if (!be) {
                g_gid = IO.GetSameGameInfoData(gfPath, gid.id, true);
            }
            if (be || g_gid != null) {
                GameInfoData gid_t = null;
                if (be) {
                    gid_t = GameEditor.GameFileToData<GameInfoData>(dirPath, null);
                    gid.LocalPath = dirPath;
                } else {
                    gid_t = g_gid;
                    gid.LocalPath = g_gid.GetFileFullPath_New();
                }
                if (gid_t != null && gid_t.ver < gid.ver) {
                    sf.gameNameText.text = "[New]" + sf.gameNameText.text;
                } else {
                    sf.gameNameText.text = gid.name;
                }
                sf.gameNameText.color = Color.green;
            } else {
                sf.gameNameText.color = defServerGameNameColor;
                gid.LocalPath = null;
            }
        }
    }

    private void Load() {
        // Does nothing in fixed lookup; otherwise hides the dropdown and schedules Load_Callback
        // through a frame-delay timer, calling ReRemainingTime on the existing timer instead of
        // creating another.
        if (isFixedLookup) {
            return;
        }

        sortDD.gameObject.SetActive(false);
        if (loadTimer == null) {
            loadTimer = Timer.Create_DelayFrame(Load_Callback,0);
        } else {
            loadTimer.ReRemainingTime();
        }
    }

    /// <summary>
    /// Builds a local listing for path: directory entries, then game entries, then focus and
    /// NodeSort. A null path falls back to Data.GameFilePath.
    /// </summary>
    private void Load_Callback() {
        SetLoadTextActive(false);
        if (path == null) {
            path = Data.GameFilePath;
        }

        OnSelect(null);
        ClearSF();
        LoadGameDirectory();
        LoadGameFile();
        AutoSelectNode();
        sp.NodeSort();
    }

    /// <summary>
    /// Only categories with openServerDir get this grey, disabled server entry; it turns green and
    /// clickable when the connection reply arrives. serverPath is cleared so Load_Server later
    /// starts at the category root.
    /// </summary>
    private void ConnectionServer() {
        if (!openServerDir) {
            return;
        }
        serverPath = null;
        serverSF = AddDirectorySF("服务器(测试阶段)", new ConnectionServerInfo());
        serverSF.button.interactable = false;
        serverSF.SetTextColor(Color.gray);
        ClientControl.Send("[CS]", null, ConnectionServer_);
    }

    private void ConnectionServer_(JsonTI jti) {
        if (serverSF) {
            serverSF.SetTextColor(Color.green);
            if (serverSF.obj is ConnectionServerInfo) {
                ((ConnectionServerInfo)serverSF.obj).be = true;
            }
            serverSF.button.interactable = true;
        }
    }

    /// <summary>
    /// Adds a white entry with a half-transparent highlight; obj decides what OnSelect does with
    /// it.
    /// </summary>
    private UI_SelectFrame AddDirectorySF(string name, object obj) {
        UI_SelectFrame sf = sp.Add(name);
        UI_Node node = sf.GetComponent<UI_Node>();
        if (node) {
            node.useNodeScale = false;
        }
        sf.SetTextColor(Color.white);
        sf.obj = obj;
        var c = sf.button.colors;
        c.highlightedColor = new Color(1, 1, 1, 0.5f);
        sf.button.colors = c;
        return sf;
    }

    /// <summary>
    /// Focus is cleared before the entries it may point to are removed.
    /// </summary>
    private void ClearSF() {
        nm.currentNode = null;
        sp.Clear();
    }

    /// <summary>
    /// Removes up-one-level entries (null obj) and local directory entries.
    /// </summary>
    private void ClearGameDirectorySF() {
        for (int i = 0; i < sp.List.Count; i++) {
            if (sp.List[i].obj == null || sp.List[i].obj is DirectoryInfo) {
                sp.Remove(sp.List[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// Outside the category root an up-one-level entry is added; at the root the server entry may
    /// be added instead. Folders whose name contains Data.GameFilePrefix are games and are left to
    /// LoadGameFile.
    /// </summary>
    private void LoadGameDirectory() {
        ClearGameDirectorySF();

        var gds = IO.GetAllGameDirectory(path);
        string defPath = null;
        if (sd != null) {
            defPath = sd.initPath;
        }
        if (defPath == null) {
            defPath = Data.GameFilePath;
        }

        // Only path is normalized to slashes before comparing with defPath.
        if (path.Replace("\\", "/") != defPath) {
            if (openReturnDir) {
                AddDirectorySF("[ 返回上一级 ]", null);
            }
        } else {
            ConnectionServer();
        }

        for (int i = 0; i < gds.Length; i++) {
            if (gds[i].Name.IndexOf(Data.GameFilePrefix) >= 0) {
                continue;
            }
            AddDirectorySF(gds[i].Name, gds[i]);
        }
    }
    private GameArchiveData Gad {
        // Loads the archive of the world-level game on first use; it stays null, and is retried on
        // the next access, when that game cannot be read.
        get {
            if (gad == null) {

                var egid = GameEditor.GameFileToData<ExtendedGameInfoData>(Data.GameFilePath + "/官方/世界关卡", "AG_World");
                if (egid != null) {
                    gad = GameArchive.Load(GameLoadInfo.GameLoadMode.Game, egid);
                }
            }
            return gad;
        }
    }

    private void ClearGameFileSF() {
        for (int i = 0; i < sp.List.Count; i++) {
            if (sp.List[i].obj is GameInfoData) {
                // Dropping the data from gidList keeps OnSelect from matching entries that are
                // gone.
                gidList.Remove((GameInfoData)sp.List[i].obj);
                sp.Remove(sp.List[i]);
                i--;
            }
        }
    }

    /// <summary>
    /// 添加游戏文件选择框
    /// </summary>
    private UI_GameFileSelectFrame AddGameFileSF(GameInfoData gid) {
        // In CanEdit mode a non-administrator sees other users' games that are not openView
        // disabled and faded to alpha 0.25. The file name column is filled only while the sort
        // dropdown is hidden, as in local and search lists.
        UI_GameFileSelectFrame sf = UI_GameFileSelectFrame.Create(gid.GetFileName(), grid.transform);

        sp.Add(sf);

        if(sm == ShowMode.CanEdit) {
            if (User.GetUserInfo() == null || !User.GetUserInfo().isAdministrator) {
                if (gid.user != null && gid.user != User.GetUserID() && !gid.openView) {
                    sf.SetInteractable(false);
                    var tc = sf.gameNameText.color;
                    tc.a = 0.25f;
                    sf.gameNameText.color = tc;

                    tc = sf.fileNameText.color;
                    tc.a = 0.25f;
                    sf.fileNameText.color = tc;

                    tc = sf.authorNameText.color;
                    tc.a = 0.25f;
                    sf.authorNameText.color = tc;

                    sf.SetColor(new Color(0.5f, 0.5f, 0.5f, 0.25f));
                }
            }
        }

        sf.SetFileName(gid.GetFileName());
        if (!sortDD.gameObject.activeSelf) {
            sf.fileNameText.text = gid.GetFileName();
        }
        sf.gameNameText.text = gid.name;
        sf.authorNameText.text = gid.author;
        sf.obj = gid;

        return sf;
    }

    /// <summary>
    /// Lists folders whose name contains Data.GameFilePrefix as games; outside paths containing 官方
    /// they are ordered newest LastWriteTime first. Outside the editor, world-level games without
    /// clearance data in Gad are shown locked, with node and button disabled.
    /// </summary>
    private void LoadGameFile() {
        ClearGameFileSF();

        var gfds = IO.GetAllGameDirectory(path);
        if(!path.Contains("官方")) {
            for (int i = 0; i < gfds.Length; i++) {
                for (int j = i + 1; j < gfds.Length; j++) {
                    if(gfds[i].LastWriteTime < gfds[j].LastWriteTime) {
                        var t = gfds[i];
                        gfds[i] = gfds[j];
                        gfds[j] = t;
                    }
                }
            }
        }

        for (int i = 0; i < gfds.Length; i++) {
            if (gfds[i].Name.IndexOf(Data.GameFilePrefix) < 0) {
                continue;
            }
            var fileName = gfds[i].Name;
            GameInfoData gid = AddGameInfoData(fileName);
            if (gid != null) {
                gid.SetFileName(fileName);

                var sf = AddGameFileSF(gid);
              
                if (gid.IsWorldLevelPath && !Application.isEditor) {
                    if(this.Gad == null || this.Gad.GetClearanceData(gid.ID) == null) {
                        var n = sf.gameObject.GetComponent<UI_Node>();
                        if (n) {
                            n.enabled = false;
                        }
                        sf.gameNameText.text = "未解锁";
                        sf.button.enabled = false;
                        sf.SetColor(new Color(0.5f, 0.5f, 0.5f));
                        sf.gameNameText.color = Color.red;
                    }
                }
                // Selects again the game chosen before the reload and scrolls to it.
                if (gid.GetFileName() == currentSelectGameFileName) {
                    gotoSF = sf;

                    LayoutRebuilder.ForceRebuildLayoutImmediate(sr.content);

                    GoTo();
                }
            }
        }
    }

    /// <summary>
    /// Focusing a non-game entry by keys cancels the current selection (canCancel is raised only
    /// around CancelSelect), and each focus change scrolls the focused entry into view.
    /// </summary>
    private void OnUseKeySelectNode(UI_Node n) {
        gotoSF = null;
        if (n.GetComponent<UI_SelectFrame>()) {
            gotoSF_ = n.GetComponent<UI_SelectFrame>();
            if (!(gotoSF_.obj is GameInfoData)) {
                if(sp.GetCurrentSelectFrame() != gotoSF_) {
                    sp.canCancel = true;
                    sp.CancelSelect();
                    sp.canCancel = false;
                }
            }
			GoTo();
        }
    }

    /// <summary>
    /// Key confirm on a game entry uses the confirm button when visible, else download; nothing
    /// happens when neither is visible.
    /// </summary>
    private void OnUseKeyConfirmNode(UI_Node n) {
        if (!confirmButton.gameObject.activeSelf && !downloadButton.gameObject.activeSelf) {
            return;
        }
        var sf = n.GetComponent<UI_SelectFrame>();

        if (sf != null && sf.GetType() == typeof(UI_GameFileSelectFrame)) {
            if (confirmButton.gameObject.activeSelf) {
                OnClickSelectButton();
            } else {
                OnClickDownloadButton();
            }
        }
    }

    /// <summary>
    /// Clicks gotoSF once if set, then scrolls so the target, the key-focused entry or else the
    /// selected one, is visible. The viewport rect has sr's size and is centered at
    /// content.anchoredPosition plus half that size; if the entry's position lies outside it, the
    /// content moves so the entry sits half its height lower. UpdateScrollbar runs a frame later.
    /// </summary>
    private void GoTo() {
        if (gotoSF != null) {
            gotoSF.OnClick();
            gotoSF = null;
        }
        var gfsf = gotoSF_;
        if (gfsf == null) {
            gfsf = sp.GetCurrentSelectFrame();
        }
        if (gfsf == null) {
            return;
        }
        Vector2 gotoPos = new Vector2(0, -Tool.GetUILocalPos(sr.content, gfsf.GetComponent<RectTransform>()).y);
        gotoRect = new Rect();

        gotoRect.size = sr.GetComponent<RectTransform>().rect.size;
        gotoRect.center = sr.content.anchoredPosition + gotoRect.size * 0.5f;

        if (!gotoRect.Contains(gotoPos)) {
            sr.content.anchoredPosition = gotoPos + new Vector2(0, -gfsf.GetComponent<RectTransform>().sizeDelta.y * 0.5f);
        }

        if (updateScrollbar == null) {
            updateScrollbar = Timer.Create_DelayFrame(UpdateScrollbar,1);
        } else {
            updateScrollbar.ReRemainingTime();
        }
    }

    /// <summary>
    /// Moves the scrollbar 0.0001 inward from exactly 0 or 1 or beyond; values strictly between are
    /// left alone.
    /// </summary>
    private void UpdateScrollbar() {
        if (sc != null) {
            if (sc.value <= 0.0f) {
                sc.value += 0.0001f;
            } else if (sc.value >= 1) {
                sc.value -= 0.0001f;
            }
        }
    }

    /// <summary>
    /// Reads the game info from path and registers it in gidList; returns null when the folder
    /// cannot be read.
    /// </summary>
    private GameInfoData AddGameInfoData(string name) {
        GameInfoData gid = GameEditor.GameFileToData<GameInfoData>(path, name);
        if (gid != null) {
            gid.SetFilePath(path);
            gid.SetFileName(name);
            gidList.Add(gid);
        }
        return gid;
    }

    /// <summary>
    /// 选择服务器
    /// </summary>
    private void OnSelectServer() {
        Debug.Log("选择服务器！");
        Load_Server();
    }

    /// <summary>
    /// 选择了查找界面
    /// </summary>
    private void OnSelectFind() {
        // Hides the sort controls and the directory column and shows the find panel, created once
        // and filled with the last saved search; OnCloseFind restores the hidden controls.
        this.sp.SelectToNull();
        fileNameButton.gameObject.SetActive(false);
        gameNameButton.gameObject.SetActive(false);
        sortDD.gameObject.SetActive(false);
        authorNameButton.gameObject.SetActive(false);
        leftRt.gameObject.SetActive(false);
        if (gffp == null) {
            gffp = UI_GameFileFindPanel.Create(OnConfirmFind, leftRt.parent);
            if (sd != null && sd.lastGffi != null) {
                gffp.Set(sd.lastGffi);
            }
            gffp.HideBG();
            gffp.De_OnClose += OnCloseFind;
        } else {
            gffp.Show();
        }
    }

    private void OnCloseFind() {
        fileNameButton.gameObject.SetActive(true);
        sortDD.gameObject.SetActive(true);
        gameNameButton.gameObject.SetActive(true);
        authorNameButton.gameObject.SetActive(true);
        leftRt.gameObject.SetActive(true);
    }

    private void OnConfirmFind(GameFileFindInfo gffi) {
        this.Load_Find(gffi);
    }

    /// <summary>
    /// 选择了返回到根目录
    /// </summary>
    private void OnSelectReturnToRoot() {
        // Clearing path also clears sd.path, so Load_Callback restarts at Data.GameFilePath.
        ClientControl.Close(false);//关闭客户端
        path = null;
        Load();
    }

    /// <summary>
    /// 选择了返回
    /// </summary>
    private void OnSelectReturn() {
        // Drops the last path segment, trying backslash before slash; e.g. "C:\G\A" becomes
        // "C:\G". A path with neither separator is left as is and nothing reloads.
        if (path.LastIndexOf("\\") >= 0) {
            path = path.Remove(path.LastIndexOf("\\"));
            Load();
        } else if (path.LastIndexOf("/") >= 0) {
            path = path.Remove(path.LastIndexOf("/"));
            Load();
        }
    }

    /// <summary>
    /// 选择了服务器返回
    /// </summary>
    private void OnSelectReturn_Server() {
        // Same trimming on serverPath, followed by a new server page.
        ClientControl.Close(false);
        if (serverPath.LastIndexOf("\\") >= 0) {
            serverPath = serverPath.Remove(serverPath.LastIndexOf("\\"));
            this.Load_Server();
        } else if (serverPath.LastIndexOf("/") >= 0) {
            serverPath = serverPath.Remove(serverPath.LastIndexOf("/"));
            this.Load_Server();
        }
    }

    private void OnSelectReturn_ServerFind() {
        ClientControl.Close(false);
        this.Load_Server();
    }

    private void OnSelectDirectory_Server(string path) {
        // A server directory becomes both path, saved in sd, and serverPath.
        this.path = path;
        serverPath = path;
        this.Load_Server();
    }

    private void OnSelectDirectory(System.IO.DirectoryInfo di) {
        path = di.FullName;
        Debug.Log("=======" + path);
        Load();
    }

	/// <summary>
	/// Resets the detail panel, then acts on the entry's obj. The fixed string checks must come
	/// before the generic string case, which treats any other string as a server directory. A null
	/// obj means up one local folder; a GameInfoData is matched by reference in gidList and shown
	/// from the server or from disk according to IsLocatedOnTheServer. Passing null only clears the
	/// panel.
	/// </summary>
	private void OnSelect(UI_SelectFrame sf) {
        //文本
        nameText.text = string.Empty;
        describeText.text = string.Empty;
        iconImage.sprite = null;
        gameInfoPanel.gameObject.SetActive(false);
        confirmButton.gameObject.SetActive(false);
        downloadButton.gameObject.SetActive(false);
        this.SetDeleteButtonActive(false);
        downloadScheduleText.text = string.Empty;
        loadInfoText.gameObject.SetActive(false);

        if (sf == null) {
			return;
		}

        nm.SetCurrentNode(sf.GetComponent<UI_Node>(), false);

        if (sf.obj == null) {
            OnSelectReturn();
            return;
        }

        if (sf.obj is ConnectionServerInfo) {
            ConnectionServerInfo csi = (ConnectionServerInfo)sf.obj;
            if (csi.be) {
                this.OnSelectServer();
            }
            return;
        }

        //如果是查看信息
        if (sf.obj is string && (string)sf.obj == "Find") {
            this.OnSelectFind();
            return;
        }

        //返回到根目录
        if (sf.obj is string && (string)sf.obj == "ReturnToRoot") {
            this.OnSelectReturnToRoot();
            return;
        }
        //服务器返回
        if (sf.obj is string && (string)sf.obj == "ServerReturn_Find") {
            OnSelectReturn_ServerFind();
            return;
        }
        //服务器返回
        if (sf.obj is string && (string)sf.obj == "ServerReturn") {
            OnSelectReturn_Server();
            return;
        }

        //如果是服务器路径
        if (sf.obj is string) {
            OnSelectDirectory_Server((string)sf.obj);
            return;
        }

        if (sf.obj is System.IO.DirectoryInfo) {
            OnSelectDirectory((System.IO.DirectoryInfo)sf.obj);
            return;
        }

        //如果是继续加载
        if (sf.obj is ServerLoadInfo) {
            this.Load_Server_New(sf, (ServerLoadInfo)sf.obj);
            return;
        }

        GameInfoData gid = null;

        for (int i = 0; i < gidList.Count; i++) {
            if (gidList[i] == sf.obj) {
                gid = gidList[i];
                currentSelectGameFileName = gid.GetFileName();
                break;
            }
        }
        currentGameInfoData = gid;
        if (gid.IsLocatedOnTheServer) {
            OnSelectGameFile_Server(gid);
        } else {
            OnSelectGameFile(gid);
        }
    }
    
    /// <summary>
    /// With a readable local copy the details come from disk at once and any pending request timer
    /// is deleted. Otherwise the request is delayed: each call restarts a 0.5 s timer, so moving
    /// quickly across games requests only the last one.
    /// </summary>
    private void OnSelectGameFile_Server(GameInfoData gid) {
        if (gid == null) {
            return;
        }

        GameInfoData local_gid = null;
        if(gid.LocalPath != null) {
            local_gid = GameEditor.GameFileToData<GameInfoData>(gid.LocalPath, null);
        }
        if (gid.LocalPath != null && local_gid != null) {
            var egid = GameEditor.GameFileToData<ExtendedGameInfoData>(gid.LocalPath, null);
            var gad = GameEditor.GameFileToData<GameAttributeData>(gid.LocalPath, null);

            local_gid.SetServerFullPath(gid.GetFileFullPath());
            local_gid.SetFilePath(gid.LocalPath);
            local_gid.IsLocatedOnTheServer = true;
            local_gid.LocalPath = gid.LocalPath;

            this.OnSelectGameFile(local_gid, egid, gad);

            this.downloadButton.gameObject.SetActive(true);
            this.downloadButton.interactable = true;
            if (timer) {
                timer.Delete();
                timer = null;
            }
            return;
        }

        if (timer) {
            timer.SetRemainingTime(0.5f);
        } else {
            timer = Timer.Create(OnSelectGameFile_Server_, 0.5f);
        }

        
    }

    /// <summary>
    /// Runs when the timer fires and gives up unless a game is still selected. Key control and game
    /// entries stay locked until the reply reaches OnSelectGameFile_Server_Callback.
    /// </summary>
    private void OnSelectGameFile_Server_() {
        if (this.sp.GetCurrentSelectFrame() == null || !(this.sp.GetCurrentSelectFrame().obj is GameInfoData) || this.currentGameInfoData == null) {
            return;
        }
        if (timer) {
            timer = null;
        }
        nm.CloseKeyControl = true;
        for (int i = 0; i < sp.List.Count; i++) {
            if (this.sp.List[i].obj is GameInfoData) {
                this.sp.List[i].SetInteractable(false);
            }
        }
        loadInfoText.gameObject.SetActive(true);
        ClientControl.Send("[GGF]", currentGameInfoData.GetFileFullPath(), OnSelectGameFile_Server_Callback);
    }

    public void OpenConfirmButton() {
        openConfirmButton = true;
    }

    /// <summary>
    /// Without file data it shows a placeholder description. Download is offered and game entries
    /// and key control are unlocked again.
    /// </summary>
    private void OnSelectGameFile_Server_Callback(JsonTI jti) {
        if(jti == null) {
            Debug.LogError("JTI is Null");
            return;
        }
        GameAttributeData gad;
        ExtendedGameInfoData egid;

        if (jti.gfi != null) {
            gad = jti.gfi.GetData<GameAttributeData>(jti.gfi.gadJson);
            egid = jti.gfi.GetData<ExtendedGameInfoData>(jti.gfi.egidJson);
        } else {
            gad = new GameAttributeData();
            egid = new ExtendedGameInfoData();
            egid.id = "X";
            egid.describe = "无法从服务器上获取关卡文件！";
        }
        this.OnSelectGameFile(this.currentGameInfoData, egid, gad);

        this.downloadButton.gameObject.SetActive(true);
        this.downloadButton.interactable = true;

        if (openConfirmButton) {
            this.confirmButton.gameObject.SetActive(true);
        } else {
            this.confirmButton.gameObject.SetActive(false);
        }

        //关闭游戏信息文本
        loadInfoText.gameObject.SetActive(false);

        nm.CloseKeyControl = false;
        for (int i = 0; i < sp.List.Count; i++) {
            if (this.sp.List[i].obj is GameInfoData) {
                this.sp.List[i].SetInteractable(true);
            }
        }
    }

    /// <summary>
    /// Clears the statistics labels and like colors, then requests statistics for the current game,
    /// with the user id when logged in; OnGetServerGameInfo fills them.
    /// </summary>
    private void GetServerGameInfo() {
        if (currentGameInfo != null) {
            JsonTI js = new JsonTI();

            js.gfi = null;
            js.type = "[SGI]";

            js.content = currentGameInfo.gid.id;

            if (User.GetUserInfo() != null) {
                js.userID = User.GetUserInfo().id;
            }

            DTText.text = string.Empty;
            downloadScheduleText.text = string.Empty;
            
            CCRText.text = string.Empty;
            WRText.text = string.Empty;
            likeCountText.text = string.Empty;
            ClientControl.Send(js, OnGetServerGameInfo);
            this.SetLikeOrDisLikeTextColor(likeButton, false);
            this.SetLikeOrDisLikeTextColor(disLikeButton, false);
        }
    }

    /// <summary>
    /// The clearance rate is shown only from 5 downloads on, truncated to whole percent but at
    /// least 1% when anyone cleared it; e.g. GetCR 0.004 with 2 clearances shows "1%". A file over
    /// 2 MB hides the confirm button for a server game without a local copy; e.g. 3145728 bytes
    /// gives 3.00 MB.
    /// </summary>
    private void OnGetServerGameInfo(JsonTI jti) {
        currentServerGameInfo = jti.sgi;
        if (jti.sgi != null) {
            DTText.text = jti.sgi.downloadTimes.ToString();
            if (jti.sgi.downloadTimes < 5) {
                CCRText.text = "未知";
            } else {
                if (jti.sgi.downloadTimes == 0) {
                    CCRText.text = "0%";
                } else {
                    float t = jti.sgi.GetCR();
                    int t1 = (int)(jti.sgi.GetCR() * 100);
                    if (t1 <= 0 && jti.sgi.clearanceTimes > 0) {
                        CCRText.text = "1%";
                    } else {
                        CCRText.text = t1 + "%";
                    }
                }
            }
            if (jti.sgi.wri == null) {
                WRText.text = "暂无数据";
            } else {
                WRText.text = jti.sgi.wri.worldRecordName + "\n" + jti.sgi.wri.worldRecordTime;
            }
            likeCountText.text = jti.sgi.GetLike().ToString();
            if (jti.sgi.isLike) {
                this.SetLikeOrDisLikeTextColor(likeButton, true);
            }
            if (jti.sgi.isDisLike) {
                this.SetLikeOrDisLikeTextColor(disLikeButton, true);
            }
            if (jti.sgi.fileSize > 0) {
                var fs = jti.sgi.fileSize / (1024f * 1024f);
				if(fs > 2) {
					if(this.currentGameInfoData == null || (this.currentGameInfoData.IsLocatedOnTheServer && this.currentGameInfoData.LocalPath == null)) {
						this.confirmButton.gameObject.SetActive (false);
					}else {
						this.confirmButton.gameObject.SetActive (true);
					}
				}else {
					this.confirmButton.gameObject.SetActive (true);
				}
				downloadScheduleText.text = fs.ToString("f2") + " MB";
            }
        }
    }

    private void SetGSFInteractable(bool be) {
        for (int i = 0; i < sp.List.Count; i++) {
            if (sp.List[i] is UI_GameFileSelectFrame) {
                sp.List[i].SetInteractable(be);
            }
        }
    }

    /// <summary>
    /// Starts a chunked download: the first request names the game file, progress goes to
    /// ReadContentSchedule, and download, delete, confirm and the game entries stay locked until
    /// Download finishes or fails.
    /// </summary>
    private void OnClickDownloadButton() {
        if (!downloadButton.interactable) {
            return;
        }

        var sci = ClientControl.Send("[GFT_DATA]", currentGameInfoData.GetFileFullPath(), Download);
        sci.sc.callback_SRI = ReadContentSchedule;

        downloadButton.interactable = false;
        downloadScheduleText.text = "0%";
        SetDeleteButtonActive(false);
        confirmButton.gameObject.SetActive(false);
        SetGSFInteractable(false);
    }

    /// <summary>
    /// Ignores progress outside [0, 1) and shows the last chunk's percent followed by the current
    /// progress; e.g. downloadSchedule "40" and progress 0.25 show "40.25%".
    /// </summary>
    private void ReadContentSchedule(SocketReceive.SocketReceiveInfo rc) {
        if (rc.GetSchedule() < 0 || rc.GetSchedule() >=1) {
            return;
        }
        if(downloadSchedule == null) {
            downloadSchedule = string.Empty;
        }
        downloadScheduleText.text = downloadSchedule + "." + (int)(rc.GetSchedule() * 100) + "%";
    }

    /// <summary>
    /// Each reply carries one entry in fti, written below Data.ServerDownloadPath_DCF, after which
    /// the next entry is requested with no path. A reply without fti ends the loop: the game's AG_
    /// folder moves from there to Data.ServerDownloadPath, the entry is refreshed and download info
    /// is sent. Content "X" or "N", or any exception, ends it as failed and unlocks the controls.
    /// </summary>
    private void Download(JsonTI jti) {
        if (jti.content != "X" && jti.content != "N") {
            if (jti.fti != null) {
                StreamWriter sw = null;
                FileStream fs = null;
                string savePath = Data.ServerDownloadPath_DCF + "/" + jti.fti.FullPath;
                try {
                    // A resolved path outside the download folder throws, and the catch below
                    // stops the loop.
                    if (!IsInsideFolder(Data.ServerDownloadPath_DCF, savePath)) {
                        throw new IOException("文件路径超出下载目录：" + jti.fti.FullPath);
                    }
                    downloadSchedule = ((int)(jti.fti.schedule * 100)).ToString();
                    downloadScheduleText.text = downloadSchedule + "%";
                    if (jti.fti.isDirectory) {
                        DirectoryInfo di = new DirectoryInfo(savePath);
                        if (!di.Exists) {
                            di.Create();
                        }
                    } else if (jti.fti.data != null) {
                        Debug.Log(savePath);
                        fs = new FileStream(savePath, FileMode.Create);
                        fs.Write(jti.fti.data, 0, jti.fti.data.Length);
                        fs.Close();
                        fs.Dispose();
                    } else if (jti.fti.value != null) {
                        sw = new StreamWriter(savePath);
                        sw.Write(jti.fti.value);
                        sw.Close();
                        sw.Dispose();
                    }
                    // The next entry is requested only after this one is written.
                    var sci = ClientControl.Send("[GFT_DATA]", null, Download);
                    sci.sc.callback_SRI = ReadContentSchedule;
                } catch (Exception ex) {
                    UI_InfoBox.Create("错误！", "下载游戏文件遇到问题：\n" + ex);
                    downloadScheduleText.text = "<color=red>失败！</color>";
                    downloadButton.interactable = true;
                    SetGSFInteractable(true);
                    if (fs != null) {
                        fs.Close();
                        fs.Dispose();
                    }
                    if (sw != null) {
                        sw.Close();
                        sw.Dispose();
                    }
                }
            } else {
                this.downloadScheduleText.text = "完成！";
                DirectoryInfo di = new DirectoryInfo(Data.ServerDownloadPath_DCF + "/AG_" + currentGameInfoData.id);
                if (di.Exists) {
                    DirectoryInfo des = new DirectoryInfo(Data.ServerDownloadPath + "/AG_" + currentGameInfoData.id);
                    // Directory.Move throws when the destination exists, so an older copy is
                    // deleted first.
                    if (des.Exists) {
                        des.Delete(true);
                    }
                    System.IO.Directory.Move(di.FullName, des.FullName);
                }
                this.confirmButton.gameObject.SetActive(true);
                this.nm.SetCurrentNode(this.confirmButton.GetComponent<UI_Node>());
                this.downloadButton.interactable = true;
                this.SetGSFInteractable(true);
                this.SetServerGSF((UI_GameFileSelectFrame)this.sp.GetCurrentSelectFrame(), currentGameInfoData);
                this.OnSelectGameFile_Server(currentGameInfoData);
                //发送额外的下载信息
                if (User.GetUserInfo() != null && currentGameInfo != null) {
                    jti.type = "<SGI_D>";
                    jti.content = currentGameInfo.gid.id;
                    jti.userInfo = User.GetUserInfo();
                    ClientControl.Send(jti, this.OnSendDownInfoEnd);
                }
            }
        } else {
            downloadScheduleText.text = "<color=red>失败！</color>";
            this.downloadButton.interactable = true;
            this.SetGSFInteractable(true);
        }
    }

    private void OnSendDownInfoEnd(JsonTI jti) {
        GetServerGameInfo();
    }

    /// <summary>
    /// Resolves both paths with Path.GetFullPath, trims trailing separators and accepts the folder
    /// itself or anything below it. Requiring a separator after root rejects siblings: root "/d/dl"
    /// accepts "/d/dl/a" but not "/d/dl2/a", and "/d/dl/../x" resolves to "/d/x" and is rejected.
    /// The comparison is ordinal, so case must match.
    /// </summary>
    public static bool IsInsideFolder(string baseDir, string filePath) {
        string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string full = Path.GetFullPath(filePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        return full == root || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
    }

    private void OnClickDeleteButton() {
        UI_Confirmed.Create("删除游戏文件？", "确定要删除游戏文件？", DeleteGameFile);
    }

    /// <summary>
    /// Deletes LocalPath when set, else the game's own folder. A server game stays listed and is
    /// marked and shown again; a local game reloads the folder.
    /// </summary>
    private void DeleteGameFile() {
        if (currentGameInfoData == null) {
            return;
        }
        DirectoryInfo gameFileDir = null;
        if (currentGameInfoData.LocalPath != null) {
            gameFileDir = new DirectoryInfo(currentGameInfoData.LocalPath);
        } else {
            gameFileDir = new DirectoryInfo(currentGameInfoData.GetFileFullPath());
        }
        if (gameFileDir.Exists) {
            gameFileDir.Delete(true);
            if (currentGameInfoData.IsLocatedOnTheServer) {
                this.SetServerGSF((UI_GameFileSelectFrame)this.sp.GetCurrentSelectFrame(), currentGameInfoData);
                this.OnSelect(sp.GetCurrentSelectFrame());
            } else {
                Load();
            }
        }
    }

    private static SpriteDataArray spda {
        get {
            return SpriteManager.Spda;
        }
    }

    /// <summary>
    /// Refuses games whose mVer is above Data.GetGameVer(), and games missing extended info or
    /// attributes, which are read from path when not passed in. Otherwise it fills the detail
    /// panel, shares the data through currentGameInfo and gd, and requests server statistics.
    /// Delete is offered for local games whose IsAikesiPath is false and for downloaded copies of
    /// server games.
    /// </summary>
    private void OnSelectGameFile(GameInfoData gid, ExtendedGameInfoData egid = null, GameAttributeData gad = null) {
        if (gid != null) {
            if (gid.mVer != 0 && Data.GetGameVer() < gid.mVer) {
                UI_InfoBox.Create("无法载入游戏！", "该游戏只支持[" + gid.mVer + "]以上的版本");
                return;
            }
            if (sd != null) {
                sd.name = currentSelectGameFileName;
            }
            if (egid == null) {
                egid = GameEditor.GameFileToData<ExtendedGameInfoData>(path, currentSelectGameFileName);
            }
            if (gad == null) {
                gad = GameEditor.GameFileToData<GameAttributeData>(path, currentSelectGameFileName);
            }
            if (egid == null || gad == null) {
                UI_InfoBox.Create("无法载入游戏！", "游戏文件不完整！");
                return;
            }
            nameText.text = gid.name + " - [<color=#FF0033>" + gid.author + "</color>]";
            describeText.text = egid.describe;
            // Text taller than 20 units is top-left aligned, shorter text centered.
            if (describeText.text != null && describeText.preferredHeight > 20) {
                describeText.alignment = TextAnchor.UpperLeft;
            } else {
                describeText.alignment = TextAnchor.UpperCenter;
            }
            currentGameInfo.gid = gid;
            currentGameInfo.egid = egid;
            currentGameInfo.gad = gad;

            gd.gid = gid;
            gd.egid = egid;


            iconImage.sprite = egid.GetIconSprite();
            gameInfoPanel.gameObject.SetActive(true);
            confirmButton.gameObject.SetActive(true);

            if ((!gid.IsAikesiPath && !gid.IsLocatedOnTheServer) || (gid.LocalPath != null && gid.IsLocatedOnTheServer)) {
                SetDeleteButtonActive(true);
            }

            GetServerGameInfo();
            if (Data.GamePlatform == GamePlatform.PC) {
                if (!gid.IsLocatedOnTheServer || gid.LocalPath != null) {
                    openFolderButton.gameObject.SetActive(true);
                } else {
                    openFolderButton.gameObject.SetActive(false);
                }
            }
        } else {
            SetDeleteButtonActive(false);
        }
    }

    /// <summary>
    /// The delete button and the download progress text share a slot: showing one hides the other.
    /// </summary>
    private void SetDeleteButtonActive(bool be) {
        deleteButton.gameObject.SetActive(be);
        downloadScheduleText.gameObject.SetActive(!be);
    }

    /// <summary>
    /// Stores the icon, closes the panel, then raises E_OnClickSelectButton; Unity's Destroy takes
    /// effect at the end of the frame, so the handlers still run.
    /// </summary>
    public void OnClickSelectButton() {
        this.currentGameInfo.icon = iconImage.sprite;
        Close();
        if (E_OnClickSelectButton != null) {
            E_OnClickSelectButton(currentGameInfo);
        }
    }

    public void OnClickOpenFolderButton() {
        if(currentGameInfo != null) {
            Tool.OpenFolder(currentGameInfo.gid.GetFileFullPath());
        }
    }

    /// <summary>
    /// 点赞
    /// </summary>
    private void OnClickLikeButton() {
        if (currentGameInfo == null) {
            return;
        }
        if (User.GetUserInfo() == null) {
            UI_InfoBox.Create("无法完成操作！", "请先登录！");
            return;
        }
        JsonTI js = new JsonTI();
        js.type = "<Like>";
        js.label = currentGameInfo.gid.id;
        js.content = User.GetUserInfo().id;

        ClientControl.Send(js, OnLikeEnd);
    }

    /// <summary>
    /// "Y" adds one to the shown count and colors the button green, "C" removes one and resets it;
    /// when the count text is not a number it is left unchanged.
    /// </summary>
    private void OnLikeEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("失败！", "点赞失败！");
            return;
        }
        string str = string.Empty;
        try {
            int i = int.Parse(likeCountText.text);
            if (jti.content == "Y") {
                str = (i + 1).ToString();
            } else if (jti.content == "C") {
                str = (i - 1).ToString();
            }
            likeCountText.text = str;
        } catch {
        }
        if (jti.content == "Y") {
            SetLikeOrDisLikeTextColor(likeButton, true);
        } else if (jti.content == "C") {
            SetLikeOrDisLikeTextColor(likeButton, false);
        }


    }

    /// <summary>
    /// 点差
    /// </summary>
    private void OnClickDisLikeButton() {
        if (currentGameInfo == null) {
            return;
        }
        if (User.GetUserInfo() == null) {
            UI_InfoBox.Create("无法完成操作！", "请先登录！");
            return;
        }
        JsonTI js = new JsonTI();
        js.type = "<DisLike>";
        js.label = currentGameInfo.gid.id;
        js.content = User.GetUserInfo().id;

        ClientControl.Send(js, OnDisLikeEnd);
    }

    /// <summary>
    /// Mirror of OnLikeEnd for dislikes: "Y" lowers the shown count and colors the button red, "C"
    /// raises it and resets the color.
    /// </summary>
    private void OnDisLikeEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("失败！", "踩失败！");
            return;
        }
        string str = string.Empty;
        try {
            int i = int.Parse(likeCountText.text);
            if (jti.content == "Y") {
                str = (i - 1).ToString();
            } else if (jti.content == "C") {
                str = (i + 1).ToString();
            }
            likeCountText.text = str;
        } catch {
        }
        if (jti.content == "Y") {
            SetLikeOrDisLikeTextColor(disLikeButton, true);
        } else if (jti.content == "C") {
            SetLikeOrDisLikeTextColor(disLikeButton, false);
        }
    }

    /// <summary>
    /// 设置Like或DisLike UI颜色
    /// </summary>
    /// <param name="button"></param>
    /// <param name="be"></param>
    private void SetLikeOrDisLikeTextColor(Button button, bool be) {
        // Like turns green, dislike red; false restores white on either.
        if (button == null || button.GetComponentInChildren<Text>() == null) {
            return;
        }
        if (be) {
            if (button == likeButton) {
                button.GetComponentInChildren<Text>().color = Color.green;
            } else if (button == disLikeButton) {
                button.GetComponentInChildren<Text>().color = Color.red;
            }
        } else {
            button.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    public void OnClickRankingButton() {
        if (currentGameInfo != null && currentGameInfo.gid != null) {
            RankingList.GetRankingList(currentGameInfo.gid, RankingCallback, 17);
        }
    }

    private void RankingCallback(JsonTI jti) {
        if (jti.rl != null) {
            rl = UI_RankingList.Create(null, jti.rl, false);
        }
    }

    /// <summary>
    /// 点击压管理员选项按钮
    /// </summary>
    public void OnClickAdministratorOptions() {
        OpenAdministratorOptions();
    }

    /// <summary>
    /// 打开管理员选项
    /// </summary>
    private void OpenAdministratorOptions() {
        // The favorite item depends on whether currentServerGameInfo.favorites is non-null;
        // category and delete items are for administrators, and adding a category only in the
        // editor.
        var sbp = UI_SelectBoxPanel.Create("游戏文件管理");

        if(currentServerGameInfo != null && currentServerGameInfo.favorites != null) {
            sbp.Add(AO_CFAV);
        } else {
            sbp.Add(AO_FAV);
        }
        if (User.GetUserInfo() != null && User.GetUserInfo().isAdministrator) {
            if (Application.isEditor) {
                sbp.Add(AO_ADDTYPE);
            }
            sbp.Add(AO_TYPE);
            sbp.Add(AO_DELETE);
        }
        sbp.Add(AO_CANCEL);
        sbp.E_OnSelect += OnSelectAdministratorOptions;
    }

    private void OnSelectAdministratorOptions(UI_SelectBox sb) {
        // Every option needs a logged-in user; favoriting first fetches the user's favorite lists.
        if(User.GetUserInfo() == null) {
            return;
        }
        if (sb.GetText() == AO_FAV) {
            JsonTI js = new JsonTI();
            js.type = "[UGFL]";
            js.content = User.GetUserInfo().id;
            ClientControl.Send(js, OnLoadFavoritesEnd);
        } else if(sb.GetText() == AO_CFAV) {
            if(currentGameInfo != null) {
                JsonTI jti = new JsonTI();
                jti.type = "<DUGI>";
                jti.userID = User.GetUserInfo().id;
                jti.content = currentGameInfo.gid.id;
                ClientControl.Send(jti, OnDeleteFavoritesGameInfoEnd);
            }
        } else if (sb.GetText() == AO_ADDTYPE) {
            UI_TextInputBox.Create(OnAddTypeDir,"请输入需要添加的分类名字");
        } else if (sb.GetText() == AO_TYPE) {
            var jti = new JsonTI();
            jti.type = "[GAD]";
            ClientControl.Send(jti, GetAllTypeDir);
        } else if (sb.GetText() == AO_DELETE) {
            Debug.Log(AO_DELETE);
            UI_TextInputBox.Create(OnConfirmDelete, "请输入删除理由");
        }
    }

    /// <summary>
    /// Entries equal to "PR" are not offered. With at most one other list the game is added to it
    /// directly, e.g. ["PR", "Fav"] adds to "Fav" without a menu.
    /// </summary>
    private void OnLoadFavoritesEnd(JsonTI jti) {
        if (jti.contents != null) {
            int count = 0;
            string lastFavName = null;
            if(jti.contents != null) {
                for (int i = 0; i < jti.contents.Length; i++) {
                    if(jti.contents[i] != "PR") {
                        count += 1;
                        lastFavName = jti.contents[i];
                    }
                }
            }
            if(count <= 1 && lastFavName != null) {
                this.AddFavoritesGameInfo(lastFavName);
                return;
            }

            var sbp = UI_SelectBoxPanel.Create("收藏夹");
            if (jti.contents != null) {
                for (int i = 0; i < jti.contents.Length; i++) {
                    if(jti.contents[i] != "PR") {
                        sbp.Add(jti.contents[i]);
                    }
                }
            }
            sbp.AddCanacel();
            sbp.E_OnSelect += OnClickAddFavoritesGameInfoButton;
        }
    }

    private void OnClickAddFavoritesGameInfoButton(UI_SelectBox sb) {
        this.AddFavoritesGameInfo(sb.GetText());
    }

    private void AddFavoritesGameInfo(string favName) {
        if (currentGameInfo == null) {
            return;
        }
        JsonTI js = new JsonTI();
        js.label = favName;
        js.userID = User.GetUserInfo().id;
        js.content = currentGameInfo.gid.id;

        js.type = "<AUGI>";
        ClientControl.Send(js, OnAddFavoritesGameInfoEnd);
    }

    /// <summary>
    /// On success favorites becomes an empty array so the menu next offers AO_CFAV;
    /// OnDeleteFavoritesGameInfoEnd sets it back to null.
    /// </summary>
    private void OnAddFavoritesGameInfoEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("失败", "收藏游戏失败！");
        } else {
            UI_InfoBox.Create("成功", "收藏游戏成功！");
            if(currentServerGameInfo != null) {
                currentServerGameInfo.favorites = new string[0];
            }
        }
    }

    private void OnDeleteFavoritesGameInfoEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("失败", "取消收藏游戏失败！");
        } else {
            UI_InfoBox.Create("成功", "取消收藏游戏成功！");
            if (currentServerGameInfo != null) {
                currentServerGameInfo.favorites = null;
            }
        }
    }

    private void OnAddTypeDir(string content) {
        JsonTI js = new JsonTI();
        js.type = "<AD>";
        js.content = content;
        js.userInfo = User.GetUserInfo();
        ClientControl.Send(js, OnAddTypeDirEnd);
    }

    private void OnAddTypeDirEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("失败！","添加游戏分类失败");
        } else {
            UI_InfoBox.Create("成功！","已完成分类添加");
        }
    }

    /// <summary>
    /// Each folder is shown by its name without extension and keeps the full value for
    /// OnConfirmSetTypeDir.
    /// </summary>
    private void GetAllTypeDir(JsonTI jti) {
        if(jti.contents == null) {
            UI_InfoBox.Create("失败！", "获取文件夹信息失败！");
            return;
        }
        var sbp = UI_SelectBoxPanel.Create("选择分类");
        for (int i = 0; i < jti.contents.Length; i++) {
            var sb = sbp.Add(Path.GetFileNameWithoutExtension(jti.contents[i]));
            sb.SetTextValue(jti.contents[i]);
        }
        sbp.Add(AO_CANCEL);
        sbp.E_OnSelect += OnConfirmSetTypeDir;
    }
    
    private void OnConfirmSetTypeDir(UI_SelectBox sb) {
        if (User.GetUserInfo() == null || sb.GetTextValue() == null || currentGameInfo == null || currentGameInfo.gid == null || currentGameInfo.gid.id == null) {
            return;
        }
        JsonTI js = new JsonTI();
        js.type = "<MD>";
        js.url = sb.GetTextValue();
        js.content = currentGameInfo.gid.GetServerFullPath();
        js.userInfo = User.GetUserInfo();
        ClientControl.Send(js, OnSetTypeDirEnd);
    }
    
    /// <summary>
    /// On success the current entry is removed from this listing and the nodes re-sorted.
    /// </summary>
    private void OnSetTypeDirEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("失败！", "进行分类失败！");
        } else {
            UI_InfoBox.Create("成功！","进行分类成功！");
            if (sp.GetCurrentSelectFrame() != null) {
                sp.Remove(this.sp.GetCurrentSelectFrame());
            }
            sp.NodeSort();
        }
    }

    private void OnConfirmDelete(string content) {
        if(currentGameInfo == null) {
            return;
        }
        JsonTI js = new JsonTI();
        js.type = "<AO_Delete>";
        js.label = currentGameInfo.gid.name;
        js.url = currentGameInfo.gid.GetServerFullPath();
        js.content = content;
        js.userInfo = User.GetUserInfo();
        ClientControl.Send(js, OnDeleteEnd);
    }

    private void OnDeleteEnd(JsonTI jti) {
        if (jti.IsError()) {
            UI_InfoBox.Create("失败！", "删除游戏失败！");
        } else {
            UI_InfoBox.Create("成功！", "删除游戏成功！");
            if (sp.GetCurrentSelectFrame() != null) {
                sp.Remove(this.sp.GetCurrentSelectFrame());
            }
            sp.NodeSort();
        }
    }

    public void OnClickCancelButton() {
        Close();
        if (E_OnClickCancelButton != null) {
            E_OnClickCancelButton();
        }
	}

    /// <summary>
    /// 关闭
    /// </summary>
	public void Close () {
        // Closes any ranking list it opened and the client connection, then destroys the panel,
        // which also runs OnDisable and saves sd.
        if(rl != null) {
            rl.Close();
        }
        ClientControl.Close(false);//关闭客户端
        Destroy(gameObject);
	}
}
