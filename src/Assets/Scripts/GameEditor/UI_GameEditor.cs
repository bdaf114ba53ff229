/*
 * Runs the editor screen: it holds references to the editor panels, toggles some of them, and
 * drives creating, loading, saving, testing and uploading a game. Saving assigns an id and file
 * name on GameData and calls GameEditor.SaveGame. GameEditor's save-end event calls OnSaveGameEnd,
 * which moves into the game scene when TestGame set saveEndRun. Uploading needs a login, a saved
 * file under 30 MB, filled-in info, and a won test of the same id and version; otherwise it starts
 * a test with isUploadGame, and a later Start uploads if Game.isWin. The static CT fields carry
 * archive data between scenes, and CheckCTGAD shows CTestButton only while they match the loaded
 * game.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏编辑器的UI
/// </summary>
public class UI_GameEditor : MonoBehaviour
{
    /// <summary>
    /// 创建按钮
    /// </summary>
    public Button createButton;
    /// <summary>
    /// 加载按钮
    /// </summary>
    public Button loadButton;
    /// <summary>
    /// 重置世界设施按钮
    /// </summary>
    public Button resettingButton;

    /// <summary>
    /// 测试按钮
    /// </summary>
    public Button testButton;

    /// <summary>
    /// Visible only when CheckCTGAD finds CTGAD matching the current game data; clicking it runs
    /// TestGame_CT.
    /// </summary>
    public Button CTestButton;

    /// <summary>
    /// Parent used by UI_FunctionEditor.Create; the static CanHideTransfrom exposes it.
    /// </summary>
    public Transform canHideTransfrom;

    public GameObject puac;		//Panel_Under_All_Canvas

    /// <summary>
    /// 游戏信息编辑器
    /// </summary>
    public UI_GameInfoEditor gi;
    /// <summary>
    /// 游戏存档保存为选择面板
    /// </summary>
    public UI_SaveGamePanel sgp;
    /// <summary>
    /// 物体编辑器
    /// </summary>
    public UI_ObjectEditor oe;
    /// <summary>
    /// 关卡编辑器
    /// </summary>
    public UI_LevelEditor le;
    /// <summary>
    /// 选择玩家插入实例
    /// </summary>
    public UI_SelectPlaceUnit spu;
    /// <summary>
    /// 玩家设置界面
    /// </summary>
    public UI_PlaceUnit pu;
    /// <summary>
    /// 物体消息
    /// </summary>
    public UI_PlaceObjectPanel pop;
    /// <summary>
    /// 工具面板
    /// </summary>
    public UI_Tool tool;
    //编辑器控制器
    public EditorControl ec;

    /// <summary>
    /// 属性编辑面板
    /// </summary>
    public UI_AttributePanel ap;
    /// <summary>
    /// 路径编辑面板
    /// </summary>
    public UI_PathPanel pp;
    /// <summary>
    /// 游戏对象属性编辑面板
    /// </summary>
    public UI_ObjectAttributesEditor oae;
    /// <summary>
    /// 关卡列表面板
    /// </summary>
    public UI_LevelPanel lp;
    /// <summary>
    /// 关卡属性面板
    /// </summary>
    public UI_LevelAttributePanel lap;
    /// <summary>
    /// 底部按钮
    /// </summary>
    public Transform bottom;
    /// <summary>
    /// 帮助面板
    /// </summary>
    public UI_HelpInfoPanel hip;

    //游戏编辑器
    private GameEditor ge { get { return GameEditor.GetInstance(); } }

    /// <summary>
    /// Static, so the values survive scene loads; when useCT is set, ToGameScene hands CTGAD to the
    /// game and resets all three.
    /// </summary>
    public static string CTLevelID = null;
    public static Vector2 CTPos = Data.NullVector2;
    public static GameArchiveData CTGAD = null;

    //实例引用
    public static UI_GameEditor instance;



    /// <summary>
    /// 可隐藏的Transfrom
    /// </summary>
    public static Transform CanHideTransfrom
    {
        get
        {
            // Returns null when there is no instance or the field is unassigned, instead of
            // throwing.
            if (GetInstance())
            {
                if (GetInstance().canHideTransfrom)
                {
                    return GetInstance().canHideTransfrom;
                }
                return null;
            }
            return null;
        }
    }

    /// <summary>
    /// -1 means no countdown is running; OnCloseSGP starts one of 0.5 s, and Update clears
    /// saveEndRun when it ends.
    /// </summary>
    private float delayCancelSaveEndRunTime = -1;

    /// <summary>
    /// Set by TestGame_CT and consumed and reset by ToGameScene.
    /// </summary>
    private bool useCT;



    /// <summary>
    /// 获取实例
    /// </summary>
    /// <returns></returns>
    public static UI_GameEditor GetInstance()
    {
        // Looked up by tag only in the editor scene and cached; a destroyed Unity object compares
        // equal to null, so a stale cache triggers a new lookup.
        if (instance == null && Scene.IsEditorScene)
        {
            GameObject go = GameObject.FindWithTag("UI_GameEditor");
            if (go)
            {
                instance = go.GetComponent<UI_GameEditor>();
            }
        }
        return instance;
    }

    /// <summary>
    /// Set by TestGame so that the next save-end event continues into the game scene.
    /// </summary>
    private bool saveEndRun;

    //========================================
    public static int uploadGameVer;
    /// <summary>
    /// Together with uploadGameVer, records which save the last test run came from, so UploadGame
    /// can skip a retest.
    /// </summary>
    public static string uploadGameID;
    public static bool isUploadGame = false;

    // Use this for initialization
    void Start()
    {
        sgp.E_OnClose += OnCloseSGP;
        //游戏关卡引导录
        if (GameData.GetInstance().Gatd.IsEditorLevel())
        {
            createButton.gameObject.SetActive(false);
            loadButton.gameObject.SetActive(false);
            resettingButton.gameObject.SetActive(true);
        }
        //上传游戏，需要先胜利一次关卡
        if (isUploadGame)
        {
            // The flag is cleared before the win check, so an upload is attempted at most once per
            // request.
            isUploadGame = false;
            if (Game.isWin)
            {
                UploadGameStart();
            }
        }

        CTestButton.onClick.AddListener(TestGame_CT);
    }
    private void OnEnable()
    {
        // The events are static, so unsubscribing in OnDisable keeps them from calling a disabled
        // or destroyed editor.
        GameEditor.E_OnLoadGameEnd += CheckCTGAD;
        GameEditor.E_OnSaveGameEnd += OnSaveGameEnd;
    }
    private void OnDisable()
    {
        GameEditor.E_OnLoadGameEnd -= CheckCTGAD;
        GameEditor.E_OnSaveGameEnd -= OnSaveGameEnd;
    }

    private void CheckCTGAD()
    {
        if (CTestButton == null)
        {
            return;
        }
        // The button shows only when CTGAD exists and CompareGameData accepts the loaded data;
        // otherwise it is hidden.
        if (CTGAD != null)
        {
            if (CTGAD.CompareGameData(GameData.GetInstance()))
            {
                CTestButton.gameObject.SetActive(true);
            }
            else
            {
                CTestButton.gameObject.SetActive(false);
            }
        }
        else
        {
            CTestButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 上传游戏
    /// </summary>
    private void UploadGameStart()
    {
        Debug.Log(GameData.GetInstance().gid.GetFileFullPath());
        FileTransfer ft = FileTransfer.Create(GameData.GetInstance().gid.GetFileFullPath());
    }
    private void UploadGameEnd(JsonTI jti)
    {
        // Requests the ranking list for the current game id; LoadServerRLEnd handles the reply.
        RankingList.GetRankingList(GameData.GetInstance().gid.id, LoadServerRLEnd, 1);
    }

    private void LoadServerRLEnd(JsonTI jti)
    {
        // Offers to clear records only when a ranking exists and its timeAVG is positive.
        if (jti.rl == null)
        {
            return;
        }
        if (jti.rl.timeAVG <= 0)
        {
            return;
        }
        UI_Confirmed.Create("是否清除纪录", "是否需要清除 <color=green>[排行榜]</color> 以及 <color=green>[世界纪录]</color>", ClearServerRL);
    }
    private void ClearServerRL()
    {
        // Clearing runs in sequence through callbacks: first "RL", then "WRI" in
        // OnClearServerRLEnd, then a completion box.
        ClientControl.Send(new JsonTI() { type = "<ReGameData>", content = GameData.GetInstance().gid.id, label = "RL" }, OnClearServerRLEnd);
    }
    private void OnClearServerRLEnd(JsonTI jti)
    {
        ClientControl.Send(new JsonTI() { type = "<ReGameData>", content = GameData.GetInstance().gid.id, label = "WRI" }, OnClearServerWRIEnd);
    }
    private void OnClearServerWRIEnd(JsonTI jti)
    {
        UI_InfoBox.Create("清除完成！", "已清除排行榜以及世界纪录");
    }


    /// <summary>
    /// 创建一个游戏
    /// </summary>
    public void CreateGame()
    {
        ge.CreateGame();
    }

    /// <summary>
    /// 保存游戏
    /// </summary>
    public void SaveGame(bool saveEndRun = false)
    {
        // Outside the Unity editor, a game not at its own save path cannot be saved.
        if (!GameData.GetInstance().gid.IsGameFileSavePath && !Application.isEditor)
        {
            UI_Aikesi.Instance.AddHelpTextContent("你不能修改别人的关卡！", 2f);
            return;
        }
        if (GameData.GetInstance().Gatd.IsEditorLevel())
        {
            GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName(), Data.GameWorldLevelSavePath);
        }
        else
        {
            // Save-as appends "(New)" (for example "Map" becomes "Map(New)") and drops the ids and
            // the file name, so the block below creates new ones.
            if (GameData.GetInstance().Gatd.saveAs)
            {
                GameData.GetInstance().Gatd.saveAs = false;
                GameData.GetInstance().gid.name += "(New)";
                GameData.GetInstance().gid.id = null;
                GameData.GetInstance().egid.id = null;
                GameData.GetInstance().gid.SetFileNameToNull();
            }
            // Without a file name, the id comes from egid.id, or a new GUID when that is null, and
            // the file name becomes "AG_" plus the id.
            if (GameData.GetInstance().gid.GetFileName() == null)
            {
                if (GameData.GetInstance().egid.id == null)
                {
                    GameData.GetInstance().egid.id = Tool.GetGuid("N");
                }
                //重要：存档ID在这里生成
                GameData.GetInstance().gid.id = GameData.GetInstance().egid.id;
                GameData.GetInstance().gid.SetFileName("AG_" + GameData.GetInstance().gid.id);
            }
            // If there is still no file name, the save panel opens instead of saving.
            if (GameData.GetInstance().gid.GetFileName() == null)
            {
                sgp.Open();
            }
            else
            {
                GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName(), null);
            }
        }
    }
    //当关闭保存界面时执行
    private void OnCloseSGP()
    {
        // A save-end event arriving within 0.5 s after the panel closes still sees saveEndRun set;
        // after that, a later save does not start a test.
        delayCancelSaveEndRunTime = 0.5f;
    }

    private void Update()
    {
        if (delayCancelSaveEndRunTime > 0)
        {
            delayCancelSaveEndRunTime -= Time.deltaTime;
            if (delayCancelSaveEndRunTime <= 0)
            {
                saveEndRun = false;
                delayCancelSaveEndRunTime = -1;
            }
        }
    }


    /// <summary>
    /// 加载游戏存档
    /// </summary>
    public void LoadGame()
    {
        if (!Application.isEditor)
        {
            // Outside the Unity editor, the file panel is locked to two categories and opens in
            // CanEdit mode.
            UI_GameFielSelectPanel ggsp = UI_GameFielSelectPanel.Create(LoadGame_);
            ggsp.SetLockType(new string[] { "我的游戏", "下载完成" });
            ggsp.SetShowMode(UI_GameFielSelectPanel.ShowMode.CanEdit);
        }
        else
        {
            UI_GameFielSelectPanel.Create(LoadGame_);
        }
    }
    public void LoadGame_(GameInfo gi)
    {
        // A null selection returns without loading.
        if (gi == null)
        {
            return;
        }
        GameEditor.GetInstance().LoadGame(gi.gid.GetFilePath(), gi.gid.GetFileName());
        Debug.Log(gi.gid.GetFilePath() + "___" + gi.gid.GetFileName() + "___" + gi.gid.ver);

        // A warning appears when the logged-in user id differs from the game's user.
        if (User.GetUserID() != GameData.GetInstance().gid.user)
        {
            UI_InfoBox.Create("注意", "[账号未登录] 或者 [关卡作者不匹配] 将无法保存关卡");
        }
    }

    /// <summary>
    /// 测试游戏
    /// </summary>
    public void TestGame_CT()
    {
        //存档
        useCT = true;
        TestGame();
    }

    /// <summary>
    /// 测试游戏
    /// </summary>
    public void TestGame()
    {
        // Same guard as in SaveGame, applied to testing.
        if (!GameData.GetInstance().gid.IsGameFileSavePath && !Application.isEditor)
        {
            UI_Aikesi.Instance.AddHelpTextContent("你不能用别人的关卡进行测试！", 2f);
            return;
        }

        // Set before saving so that OnSaveGameEnd moves into the game scene once the save
        // completes.
        saveEndRun = true;
        if (GameData.GetInstance().gid.GetFileName() == null)
        {
            // An unsaved game goes through SaveGame, which may open the save panel; a saved one is
            // saved directly in test mode.
            SaveGame(true);
        }
        else
        {
            GameEditor.isTestMode = true;
            if (GameData.GetInstance().Gatd.IsEditorLevel())
            {
                GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName(), Data.GameWorldLevelSavePath);
            }
            else
            {
                GameEditor.SaveGame(GameData.GetInstance().gid.GetFileName(), null);
            }
        }

    }
    public void OpenFolder()
    {
        // A null full path means the game has not been saved yet.
        if (GameData.GetInstance().gid.GetFileFullPath() == null)
        {
            UI_Aikesi.Instance.AddHelpTextContent("保存游戏后才能使用", 5f);
            return;
        }
        Debug.Log(GameData.GetInstance().gid.GetFileFullPath());
        Tool.OpenFolder(GameData.GetInstance().gid.GetFileFullPath());
    }

    //当保存游戏结束后执行
    private void OnSaveGameEnd()
    {
        if (saveEndRun)
        {
            ToGameScene();
        }
    }
    private void ToGameScene()
    {
        Debug.Log("测试游戏");
        // A placed "Origin_Test" unit sets the start level and position and clears the upload
        // markers, unless an upload is pending. Otherwise, outside a CT run, the id and version
        // are recorded, so an upload test with a test start present still records them.
        PlaceUnit pu = PlaceUnitManager.GetPlaceUnit_Type("Origin_Test");
        if (useCT)
        {
            Debug.Log("使用上次存档测试");
            uploadGameVer = 0;
            uploadGameID = null;
        }
        if (pu != null && !isUploadGame)
        {
            Debug.Log("使用测试起点");
            Game.InitLevel = pu.GetLevel();
            Game.InitPoint = pu.transform.position;

            uploadGameVer = 0;
            uploadGameID = null;
        }
        else if (!useCT)
        {
            uploadGameVer = GameData.GetInstance().gid.ver;
            uploadGameID = GameData.GetInstance().gid.id;
        }
        Scene.LoadGameScene(GameEditor.GetInstance().fileName);
        if (!GameData.GetInstance().Gatd.IsEditorLevel())
        {
            // Test load mode is set only for games that are not editor levels; gameMode is always
            // reset.
            Game.gli.loadMode = GameLoadInfo.GameLoadMode.Test;
        }
        Game.gli.gameMode = GameMode.None;

        if (useCT)
        {
            // The CT archive data is handed over once and kept rather than cleared; the static CT
            // fields are then reset so the next test starts fresh.
            Game.InitGameArchiveData = CTGAD;
            Game.gli.clearGameArchiveData = false;

            CTLevelID = null;
            CTGAD = null;
            CTPos = Data.NullVector2;
            useCT = false;
        }
    }

    /// <summary>
    /// 上传游戏
    /// </summary>
    public void UploadGame()
    {
        Debug.Log("上传游戏");
        if (User.GetUserInfo() == null)
        {
            UI_InfoBox.Create("账号未登录", "必须登录了账号后才能上传游戏！");
            return;
        }
        if (GameData.GetInstance().gid.GetFilePath() == null)
        {
            UI_InfoBox.Create("请先保存游戏", "需要保存游戏后才能上传！");
            return;
        }
        //检查大小
        long length = IO.GetDirectoryLength(GameData.GetInstance().gid.GetFileFullPath());
        Debug.Log("文件大小：" + length);
        // 30 × 1024 × 1024 = 31457280 bytes, which matches the 30MB limit in the message.
        if (length >= 31457280L)
        {
            UI_InfoBox.Create("游戏文件过大！", "游戏大小不能超过30MB");
            return;
        }

        if (GameData.GetInstance().gid.IsDefInfo())
        {
            // Missing basic info opens a confirm box leading to the info panel and clears
            // uploadGameID, so a retest is needed afterwards.
            UI_Confirmed.Create("请先填写基本信息", "请在 <color=green>[游戏信息]</color> 内填写\n <color=green>[游戏名字]</color>、<color=green>[作者名字]</color>、<color=green>[游戏类型]</color>、<color=green>[游戏难度]</color>", OpenGameInfo);
            uploadGameID = null;
            return;
        }
        // A won test of the same id and version uploads immediately.
        if (uploadGameID == GameData.GetInstance().gid.id &&
            uploadGameVer == GameData.GetInstance().gid.ver &&
            Game.isWin)
        {
            UploadGameStart();
            return;
        }
        // Otherwise confirming runs UploadGame_, which marks the upload and starts a test run.
        UI_Confirmed.Create("上传游戏？", "上传游戏前需要先通关一次\n点击 <color=green>[确定]</color> 开始", UploadGame_);
    }
    private void OpenGameInfo()
    {
        tool.Open("游戏信息");
    }

    private void UploadGame_()
    {
        isUploadGame = true;
        TestGame();
    }

    /// <summary>
    /// 重置游戏世界的设施
    /// </summary>
    public void ResettingGameWorld()
    {
        if (GameData.GetInstance().Gatd.IsEditorLevel())
        {
            // Reloads the editor level from a fixed path while keeping the current file name.
            GameEditor.GetInstance().LoadGame(Data.GameFilePath + "/官方/编辑器教程", GameData.GetInstance().gid.GetFileName());
        }
    }
    /// <summary>
    /// 打开物体编辑面板
    /// </summary>
    public void OpenObjectEditor()
    {
        // Each of these buttons toggles its panel's active state.
        oe.gameObject.SetActive(!oe.gameObject.activeSelf);
    }

    /// <summary>
    /// 打开关卡编辑面板
    /// </summary>
    public void OpenLevelEditor()
    {
        le.gameObject.SetActive(!le.gameObject.activeSelf);
    }
}
