/*
 * Drives the main menu scene. On Start it resets per-game statics, applies resolution and music,
 * and then either opens the game hall or rejoins a network host, depending on Game.gli.loadMode.
 * Input stays blocked behind maskPanel for 0.5 s, after which Update hands control back. A stored
 * version value is compared with Data.GetGameVer to flag a new version. ToGameWorld uses that
 * comparison plus three directory checks to decide whether GameFile.zip must be unpacked first,
 * and LoadGameFile calls ToGameWorld again once unpacking succeeds. Network rejoin is a polling
 * loop in Update that ends on an [OKJoin] reply in OnRead, on a 5 s timeout, or when the info box
 * is closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

//菜单界面
public class UI_MainMenu : MonoBehaviour {

    static public string ETName = "AG_EditorTutorial";

    public UI_GameHall gh;//游戏大厅
    public UI_Net net;
    public Text verText; //资源文件版本号
    /// <summary>
    /// PlayerPrefs key holding the game version that GameFile.zip was last unpacked for; it is
    /// written only after a successful unzip.
    /// </summary>
    string verKey = "[LUVER]";
    public GameObject maskPanel; //遮罩

    static bool verUpdate = false; //判断版本是否更新
    UI_NodeManager nm;

    /// <summary>
    /// Counts down from 0.5 in Update; once it crosses zero, OpenControl runs a single time,
    /// because the check requires a positive value.
    /// </summary>
    float openControlTime; //开启控制权时间

    float luVer;
    string url;

    UI_SelectBoxPanel sbp;

    void Start()
    {
        PlayerManager.gamePlayerInfoArray = null;

        nm = GetComponent<UI_NodeManager>();
        if (nm != null)
        {
            // Keyboard navigation stays off until OpenControl re-enables it after openControlTime
            // runs out.
            nm.CloseKeyControl = true;
        }
        openControlTime = 0.5f;

        Data.ResolutionData resolotionData = Data.GetResolutionData();
        Data.SetResolution(resolotionData);

        verText.text = "当前版本：" + Data.GetGameVer();

        GameManager.GetInstance();

        MusicManager.AddBGMusic(MusicManager.GetInstance().musicAudioClipList[0],true);

        // Custom mode opens the game hall straight away; Custom_Net tries to reopen it over the
        // existing network connection.
        if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Custom)
        {
            OnClickStartGameButton();
        }
        else if (Game.gli.loadMode == GameLoadInfo.GameLoadMode.Custom_Net)
        {
            ReOpenGameHall();
        }

		//释放游戏数据
        GameData.SetInstance(null);
        GameData.SetInstance(null);

		GameWorld.gameWorldData = null;

        // With no stored value, the current version is assumed, so a first run is not treated as
        // an upgrade. For example, a stored 1.2 against a current 1.3 sets both the new-version
        // flag and the clear-save flag.
        if (PlayerPrefs.HasKey(verKey))
        {
            luVer = PlayerPrefs.GetFloat(verKey);
        }
        else
        {
            luVer = Data.GetGameVer();
        }

        Debug.Log(luVer + "------");

        if (luVer < Data.GetGameVer())
        {
            Data.isNewVer = true;
            UI_GameFielSelectPanel.isClearSaveData = true;
        }
    }

    void Update()
    {
        //开启控制权
        if (openControlTime > 0)
        {
            openControlTime -= Time.deltaTime;
            if (openControlTime <= 0)
            {
                OpenControl();
            }
        }

        // While rejoining, a join request goes out every 0.2 s; after 5 s of accumulated time the
        // attempt stops and the info box switches to a timeout message. Both timers advance only
        // while the connection is up.
        if (reJoinGame&&NetManager.GetInstance().IsConnect())
        {
            reJoinGameTime_ += Time.deltaTime;
            if (reJoinGameTime_ > reJoinGameTime)
            {
                reJoinGameTime_ = 0;
                gh.SendJoinMessage();
            }

            reJoinGameMaxTime_ += Time.deltaTime;
            if (reJoinGameMaxTime_ > reJoinGameMaxTime)
            {
                reJoinGameMaxTime_ = 0;
                reJoinGame = false;
                if (reJoinIB != null)
                {
                    reJoinIB.SetLabel("无法加入主机游戏");
                    reJoinIB.SetContent("加入主机游戏超时！");
                }
            }
        }

        //检测按键
        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.RightControl) && Input.GetKeyDown(KeyCode.F12))
        {
            // Holding both Ctrl keys and pressing F12 asks for confirmation, then wipes every
            // PlayerPrefs key, including the stored unpack version.
            UI_Confirmed.Create("你确定要这么做吗？","点击确定后将清除所有存档！",DeletePlayerPrefs);
        }
    }

    /// <summary>
    /// Resend interval and overall timeout for the rejoin loop, in seconds; the fields with a
    /// trailing underscore are their running accumulators.
    /// </summary>
    float reJoinGameTime = 0.2f;
    float reJoinGameMaxTime = 5;

    float reJoinGameTime_;
    float reJoinGameMaxTime_;

    bool reJoinGame = false;

    UI_InfoBox reJoinIB;

    void DeletePlayerPrefs()
    {
        Debug.Log("清除所有存档");
        PlayerPrefs.DeleteAll();
    }

    //开启控制权
    void OpenControl()
    {
        maskPanel.gameObject.SetActive(false);
        if(nm != null)
        {
            nm.CloseKeyControl = false;
        }
    }

    //版本更新回调
    void Callback_VerUpdate(JsonTI jti)
    {
        // A notice appears only when content has more than one character, with a default label if
        // none was given. If a url came with it, closing the notice leads to a download
        // confirmation that opens that url.
        verUpdate = true;
        if (jti.content.Length > 1)
        {
            if (jti.label == null)
            {
                jti.label = "通知";
            }
            UI_InfoBox ib = UI_InfoBox.Create(jti.label,jti.content);

            url = jti.url;
            if (url != null)
            {
                ib.E_OnClose += Callback_VerUpdateNext;
            }
        }
    }

    void Callback_VerUpdateNext()
    {
        UI_Confirmed.Create("下载新版本？","是否要下载新版本？",Callback_VerUpdateOK);
    }

    void Callback_VerUpdateOK()
    {
        if (url != null)
        {
            UnityEngine.Application.OpenURL(url);
        }
    }

    /// <summary>
    /// Static, so a successful unpack is remembered across later visits to this scene and
    /// ToGameWorld skips the version and directory checks.
    /// </summary>
    static bool loadGameFileEnd = false;

    /// <summary>
    /// On phones this reads GameFile.zip from the application package through a jar:file URL,
    /// elsewhere from StreamingAssets. It polls once per frame until the request completes, then
    /// unzips into Data.GameFilePath.
    /// </summary>
    IEnumerator LoadGameFile()
    {
        WWW www = null;
        if (Data.GamePlatform == GamePlatform.Phone)
        {
            www = new WWW("jar:file://" + Application.dataPath + "!/assets/GameFile.zip");
        }
        else
        {
            www = new WWW("file://" + Application.dataPath + "/StreamingAssets/GameFile.zip");
        }

        while (!www.isDone)
        {
            yield return null;
        }

        Debug.Log(www.bytes.Length);

        try
        {
            UnzipCallback uzc = new UnzipCallback();
            loadGameFileEnd = ZipTool.UnzipFile(www.bytes, Data.GameFilePath, null, uzc);
            Debug.Log("End");

            // Only a successful unzip records the current version and re-enters ToGameWorld, which
            // now passes the check because loadGameFileEnd is true.
            if (loadGameFileEnd)
            {
                PlayerPrefs.SetFloat(verKey,Data.GetGameVer());
                ToGameWorld();
            }
        }
        catch (System.Exception e)
        {
            // Unzip errors reuse the progress box if it exists, replacing its text with the
            // exception message; otherwise a new box is shown.
            if (ZipTool.unzipIB != null)
            {
                ZipTool.unzipIB.SetLabel("解压游戏发生错误！");
                ZipTool.unzipIB.SetContent(e.Message);
                ZipTool.unzipIB.SetMinShowTime(0);
            }
            else
            {
                UI_InfoBox.Create("解压游戏发生错误！",e.Message);
            }
        }
    }

    #region 文件解压回调
    /// <summary>
    /// Each override only forwards to the ZipTool.UnzipCallback base behaviour.
    /// </summary>
    public class UnzipCallback : ZipTool.UnzipCallback
    {
        public override void OnFinished(bool _result)
        {
            base.OnFinished(_result);
        }

        public override void OnPostUnzip(ZipEntry _entry)
        {
            base.OnPostUnzip(_entry);
        }

        public override bool OnPreUnzip(ZipEntry _entry)
        {
            return base.OnPreUnzip(_entry);
            
        }
    }
    #endregion

    //场景切换
    public void OnClickNetButton() //联网游戏按钮
    {
        net.Open();
    }

    void CancelReJoin()
    {
        reJoinGame = false;
        NetManager.GetInstance().Close();
    }

    /// <summary>
    /// On [OKJoin] the rejoin loop stops. CancelReJoin is detached before the box closes, so
    /// closing it does not also close the connection; then the hall opens in network mode.
    /// </summary>
    void OnRead(NetCallbackInfo nci)
    {
        if (nci.type == "[OKJoin]")
        {
            reJoinGame = false;
            NetManager.GetInstance().InitCallback();
            if (reJoinIB != null)
            {
                reJoinIB.E_OnClose -= CancelReJoin;
                reJoinIB.Close();
            }
            gh.Join_Net();
        }
    }

    /// <summary>
    /// A server reopens the hall at once. A client resets callbacks, routes reads to OnRead and
    /// starts the rejoin loop in Update, with an info box whose closing cancels the attempt.
    /// Nothing happens when there is no connection.
    /// </summary>
    void ReOpenGameHall()
    {
        if (NetManager.GetInstance().IsConnect())
        {
            if (NetManager.GetInstance().IsServer)
            {
                gh.Open_Net();
            }
            else if (NetManager.GetInstance().IsClient)
            {
                reJoinGame = true;
                NetManager.GetInstance().InitCallback();
                // Assigned with = rather than +=, so this replaces any handler already held by
                // De_Read.
                NetManager.GetInstance().De_Read = OnRead;
                

                if (reJoinIB == null)
                {
                    reJoinIB = UI_InfoBox.Create("加入主机游戏中","正在尝试加入主机游戏...\n\n点击确定取消加入");
                    reJoinIB.E_OnClose += CancelReJoin;
                }
            }
        }
    }

    public void OnClickStartGameButton() //开始游戏按钮
    {
        gh.Open();
    }

    public void OnClickGameEditor()
    {
        Scene.LoadScene("GameEditor_",0.01f);
    }

    //设置
    public void OnClickSetButton()
    {
        UI_SetMenu.Create();
    }

    //退出按钮
    public void OnClickQuitButton()
    {
        Application.Quit();
    }

    public Sprite worldGISprite;
    public Sprite cpGISprite;

    GameInfo worldGI;
    GameInfo worldGI_New;
    GameInfo CPGI;

    //转到世界
    public void ToGameWorld()
    {
        // Outside the editor, the first call unpacks the game files if the stored version is older
        // or any of the three required directories is missing. It shows a progress box held for at
        // least 5 s and returns early, and LoadGameFile calls back here on success. Otherwise the
        // three GameInfo entries, built once and cached in fields, are listed in a new
        // UI_GameInfoPanel.
        if (!Application.isEditor)
        {
            if (!loadGameFileEnd)
            {
                if (luVer < Data.GetGameVer() || !Directory.Exists(Data.GameFilePath + "/官方/世界关卡/AG_World") || !Directory.Exists(Data.GameFilePath + "/自定义挑战/AG_CP") || !Directory.Exists(Data.GameFilePath + "/官方/新世界/AG_新世界"))
                {
                    loadGameFileEnd = false;
                    if (ZipTool.unzipIB == null)
                    {
                        ZipTool.unzipIB = UI_InfoBox.Create("解压文件中...","解压文件中，请稍后...");
                        ZipTool.unzipIB.SetMinShowTime(5);
                    }
                    StartCoroutine(LoadGameFile());
                    return;
                }
                else
                {
                    loadGameFileEnd = true;
                }
            }
        }

        if (worldGI == null)
        {
            string path = Data.GameFilePath + "/官方/世界关卡";
            string name = "AG_World";

            worldGI = GameInfo.Create(path+"/"+name);
            worldGI.filePath = path;
            worldGI.fileName = name;
            worldGI.gid.name = "世界关卡";
            worldGI.egid.describe = "游玩官方世界关卡";
            worldGI.icon = worldGISprite;
        }

        if (worldGI_New == null)
        {
            string path = Data.GameFilePath + "/官方/新世界";
            string name = "AG_新世界";

            worldGI_New = GameInfo.Create(path+"/"+name);
            worldGI_New.filePath = path;
            worldGI_New.fileName = name;
            worldGI_New.gid.name = "新世界";
            worldGI_New.egid.describe = "游玩新的官方世界关卡";
            worldGI_New.icon = cpGISprite;
        }

        if (CPGI == null)
        {
            string path = Data.GameFilePath + "/自定义挑战";
            string name = "AG_CP";

            CPGI = GameInfo.Create(path+"/"+name);
            CPGI.filePath = path;
            CPGI.fileName = name;
            CPGI.gid.name = "自定义挑战";
            CPGI.gid.author = "众多大佬们";
            CPGI.egid.describe = "体验玩家自制关卡";
            CPGI.icon = SpriteManager.GetSprite("LevelPortal");
            
        }

        UI_GameInfoPanel gip = UI_GameInfoPanel.Create();
        gip.Add(worldGI);
        gip.Add(worldGI_New);
        gip.Add(CPGI);

        // Selecting an entry loads that GameInfo's folder and file in Game mode.
        gip.E_OnSelect += OnSelectGameInfoBox;
    }

    void OnSelectGameInfoBox(UI_GameInfoBox gib)
    {
        if (gib.gi != null)
        {
            GameWorld.ToGameWorld(gib.gi.filePath, gib.gi.fileName, GameLoadInfo.GameLoadMode.Game);
        }
    }

    /// <summary>
    /// Expects a string[] of {folder, file name}; other values, and arrays shorter than two, are
    /// ignored.
    /// </summary>
    void OnSelectBox(UI_SelectBox sb)
    {
        if (!(sb.GetValue() is string[]))
        {
            return;
        }

        string[] gameSelect = (string[])sb.GetValue();
        if (gameSelect.Length < 2)
        {
            return;
        }
        GameWorld.ToGameWorld(gameSelect[0], gameSelect[1], GameLoadInfo.GameLoadMode.Game);
    }

    /// <summary>
    /// Opens a fixed store page in the system browser.
    /// </summary>
    public void OnClickSteamButton()
    {
        UnityEngine.Application.OpenURL("https://store.steampowered.com/app/913550/_/");
    }

    /// <summary>
    /// Opens a fixed tutorial video page in the system browser.
    /// </summary>
    public void ToEditorTutorial()
    {
        UnityEngine.Application.OpenURL("https://www.bilibili.com/video/av27952197");

    }

    void StartGame(GameInfo gi)
    {
    }

}
