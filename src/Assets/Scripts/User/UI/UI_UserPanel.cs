/*
 * Runs the user panel: logging in, showing the user's name and icon, managing one selected game
 * and offering cloud save sync. Login results flow through OnLoginEnd into SetUserInfo, which
 * fills the display or resets it through Init when there is no user. Picking a game sets gi and
 * gid, and SetGID shows the game's action buttons, which send delete or reset requests through
 * ClientControl. Cloud sync compares a per-device key kept in InternalData with the user's key and
 * prompts either to enable sync or to load the server save.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_UserPanel : MonoBehaviour {
    public Image iconImage;
    public Image iconImage_I;
    public Button iconButton_I;
    public Text nameText;
    public InputField nameIF;
    public Button userButton;

    public GameObject infoPanel;
    public Button returnButton;    
    public Button saveButton;
    public Button quitButton;

    public Button gameSelectButton;
    public UI_GameHall gameHall;
    public Button openGameButton;
    public Button deleteGameButton;
    public Button reGameDataButton;
    public Button editGameButton;
    public Image gameIconImage;
    public Text gameNameText;

    public Text genuineText;

    UserInfo ui;
    GameInfo gi;
    GameInfoData gid;

    /// <summary>
    /// These static flags last for the whole run. autoLogin allows the automatic login only for the
    /// first panel, and isCancelServerSave stops further sync prompts once one has been declined.
    /// </summary>
    static bool isCancelServerSave;
    /// <summary>
    /// Countdown in seconds for a delayed login; a negative value means no login is pending.
    /// </summary>
    float autoLoginTime = -1;
    static bool autoLogin = true;

    UI_InfoBox loadUserSaveIB;

    void Start() {
        iconButton_I.onClick.AddListener(OnClickSelectIcon);
        nameIF.onEndEdit.AddListener(OnInputUserName);
        userButton.onClick.AddListener(OnClickUserButton);
        returnButton.onClick.AddListener(OnClickReturnButton);
        saveButton.onClick.AddListener(OnClickSaveButton);
        quitButton.onClick.AddListener(OnClickQuitButton);
        gameSelectButton.onClick.AddListener(OnClickSelectGame);
        deleteGameButton.onClick.AddListener(OnClickDeleteGame);
        reGameDataButton.onClick.AddListener(OnClickDeleteData);
        editGameButton.onClick.AddListener(OnClickEditGame);
        Text t = editGameButton.GetComponentInChildren<Text>();
        if (t) {
            t.text = "移动至我的游戏";
        }
        openGameButton.onClick.AddListener(OnClickOpenGame);

        Init();
        StartLogin();
    }

    public void StartLogin() {
        // On the first panel only, this logs in at once if a user key is stored and otherwise
        // tries 0.5 s later from Update. Later panels just show the user who is already logged in.
        if (autoLogin) {
            if (User.IsHasUserKey()) {
                User.Login(OnLoginEnd, false);
            } else {
                autoLoginTime = 0.5f;
            }
            autoLogin = false;
        } else if (User.GetUserInfo() != null) {
            OnLoginEnd(User.GetUserInfo());
        }
    }

    void Update() {
        // Runs the delayed login once. Example: 0.5 counts down by deltaTime; in the frame it
        // reaches zero, it logs in unless a user appeared meanwhile, and the countdown then stays
        // non-positive.
        if (autoLoginTime  > 0) {
            autoLoginTime -= Time.deltaTime;
            if (autoLoginTime <= 0) {
                if (User.GetUserInfo() == null) {
                    User.Login(OnLoginEnd, false);
                }
            }
        }
    }

    void Init() {
        nameText.text = "未登入";
        nameIF.text = "未登入";
        iconImage.sprite = SpriteManager.GetNullSprite();
        iconImage_I.sprite = SpriteManager.GetNullSprite();

        SetGID(null);
    }

    /// <summary>
    /// With no user, SetUserInfo(null) just resets the display through Init.
    /// </summary>
    void OnInputUserName(string name) {
        if (ui != null) {
            ui.name = name;
        }
        SetUserInfo(ui);
    }

    void OnClickSelectIcon() {
        UI_SpritePanel.Create(OnSelectIconEnd);
    }

    void OnSelectIconEnd(SpriteData sd) {
        if (ui != null) {
            ui.iconID = sd.id;
        }
        SetUserInfo(ui);
    }

    void OnClickSelectGame() {
        if (ui == null) {
            return;
        }
        UI_GameFielSelectPanel.CreateFind(new GameFileFindInfo() { user = ui.id }, OnSelectGameEnd).OpenConfirmButton();
    }

    void OnClickSaveButton() {
        if (User.GetUserInfo() != null) {
            // The length check uses the logged-in user from User, not the local ui field.
            if (User.GetUserInfo().name.Length > 10) {
                UI_InfoBox.Create("名字过长", "名字不能超过10个字符");
                return;
            }
        }
        User.Save(OnSaveEnd);
    }

    void OnSaveEnd(JsonTI jti) {
        CloseInfoPanel();
    }

    void OnClickQuitButton() {
        ui = null;
        User.Clear();
        CloseInfoPanel();
        Init();
    }

    void OnSelectGameEnd(GameInfo gi) {
        this.gi = gi;
        // The icon is set before SetGID because SetGID only touches the icon in the null case.
        gameIconImage.sprite = gi.icon;
        SetGID(gi.gid);
    }

    void SetGID(GameInfoData gid) {
        this.gid = gid;
        if (gid == null) {
            gameNameText.text = "点击下方选择我的游戏";
            openGameButton.gameObject.SetActive(false);
            editGameButton.gameObject.SetActive(false);
            deleteGameButton.gameObject.SetActive(false);
            reGameDataButton.gameObject.SetActive(false);
            gameIconImage.sprite = SpriteManager.GetNullSprite();
        } else {
            gameNameText.text = gid.name;
            openGameButton.gameObject.SetActive(true);
            editGameButton.gameObject.SetActive(true);
            deleteGameButton.gameObject.SetActive(true);
            reGameDataButton.gameObject.SetActive(true);
        }
    }

    void OnClickOpenGame() {
        if (gameHall && gi != null) {
            // Opening needs a local copy of the game; the panel then hides the info panel and
            // hands the game to the hall.
            if (gid.LocalPath == null) {
                UI_InfoBox.Create("请先下载到本地！", "请先将游戏下载到本地！");
                return;
            }
            CloseInfoPanel();
            gameHall.Open();
            gameHall.SelectGameFileEnd(gi);
        }
    }

    void OnClickEditGame() {
        if (gid == null) {
            return;
        }

        if(gid.LocalPath == null) {
            UI_InfoBox.Create("请先下载到本地！", "请先将游戏下载到本地！");
            return;
        }

        // Moves the game's local folder into Data.GameFileSavePath under the same folder name. A
        // missing source returns silently, an existing target is refused, and MoveTo errors are
        // shown in an info box.
        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(gid.LocalPath);
        if (!di.Exists) {
            return;
        }
        System.IO.DirectoryInfo newDI = new System.IO.DirectoryInfo(Data.GameFileSavePath + "/" + di.Name);
        if (newDI.Exists) {
            UI_InfoBox.Create("移动失败", "我的游戏中已经存在该关卡");
            return;
        }

        try {
            di.MoveTo(newDI.FullName);
            UI_InfoBox.Create("移动成功", "已将该关卡移动至我的游戏中");
        } catch (System.Exception e) {
            UI_InfoBox.Create("移动失败", e.Message);
        }
    }

    void OnClickDeleteGame() {
        if(gid == null) {
            return;
        }

        UI_Confirmed.Create("确定删除?", "你确定要删除 <color=green>[" + gid.name + "]</color> 吗?\n\n<color=red>注意：这里是从服务器上删除\n(删除后其他玩家将无法下载)</color>", OnConfirmDeleteGame);
    }

    void OnConfirmDeleteGame() {
        if (gid == null) {
            return;
        }
        // Deletes the game on the server by its full path; the reply clears the selection.
        ClientControl.Send("<Delete>", gid.GetServerFullPath(), OnDeleteGameEnd);
    }

    void OnDeleteGameEnd(JsonTI jti) {
        SetGID(null);
    }

    void OnClickDeleteData() {
        // The order of these options fixes the indexes used in OnSelectDeleteData: 0, 1 and 2 map
        // to the PM, WRI and RL resets, 3 to the full reset and 4 to cancel.
        UI_SelectBoxPanel sb = UI_SelectBoxPanel.Create("需要删除哪些数据");
        sb.E_OnSelect += OnSelectDeleteData;
        sb.Add("留言");
        sb.Add("世界纪录");
        sb.Add("排行榜");
        sb.Add("全部");
        sb.Add("取消");
    }

    void OnSelectDeleteData(UI_SelectBox sb) {
        if (sb.index == 4) {
            return;
        }
        if (sb.index == 3) {
            OnClickReGameData();
        } else {
            // The confirm box gets no callback; instead, the matching reset handler is attached to
            // its OK event below.
            UI_Confirmed co = UI_Confirmed.Create("删除数据?", "你确定要删除 <color=red>" + sb.GetText() + "</color> 吗?", null);
            if (sb.index == 0) {
                co.E_OnClickOKButton += OnConfirmDeletePMData;
            } else if (sb.index == 1) {
                co.E_OnClickOKButton += OnConfirmDeleteWRIData;
            } else if (sb.index == 2) {
                co.E_OnClickOKButton += OnConfirmDeleteRankingData;
            }
        }
    }

    void OnClickReGameData() {
        if(gid == null) {
            return;
        }

        UI_Confirmed.Create("重置游戏数据?", "你确定要重置 <color=green>[" + gid.name + "]</color> 吗?\n\n<color=red>注意：重置后将清除 下载次数、通关次数、玩家留言、世界纪录等</color>", OnConfirmReGameData);
    }

    void OnConfirmReGameData() {
        if (gid == null) {
            return;
        }
        SendReGameData(null);
    }

    /// <summary>
    /// A null request sends a plain reset of the whole game by id. A labelled request limits the
    /// reset to the data named by its label.
    /// </summary>
    void SendReGameData(JsonTI jti) {
        if (jti == null) {
            ClientControl.Send("<ReGameData>", gid.id, OnReGameDataEnd);
        } else {
            ClientControl.Send(jti, OnReGameDataEnd);
        }
    }

    void OnConfirmDeletePMData() {
        if (gid == null) {
            return;
        }
        JsonTI jti = new JsonTI();
        jti.type = "<ReGameData>";
        jti.content = gid.id;
        jti.label = "PM";
        SendReGameData(jti);
    }

    void OnConfirmDeleteDownData() {
        if (gid == null) {
            return;
        }
        JsonTI jti = new JsonTI();
        jti.type = "<ReGameData>";
        jti.content = gid.id;
        jti.label = "Down";
        SendReGameData(jti);
    }

    void OnConfirmDeleteWRIData() {
        if (gid == null) {
            return;
        }
        JsonTI jti = new JsonTI();
        jti.type = "<ReGameData>";
        jti.content = gid.id;
        jti.label = "WRI";
        SendReGameData(jti);
    }

    void OnConfirmDeleteRankingData() {
        if (gid == null) {
            return;
        }
        JsonTI jti = new JsonTI();
        jti.type = "<ReGameData>";
        jti.content = gid.id;
        jti.label = "RL";
        SendReGameData(jti);
    }

    void OnReGameDataEnd(JsonTI jti) {
        UI_InfoBox.Create("重置数据完成！", "已重置游戏数据");
    }

    void OnClickReturnButton() {
        CloseInfoPanel();
    }

    void OnClickUserButton() {
        if (User.GetUserInfo() != null) {
            OnLoginEnd_OpenInfoPanel(User.GetUserInfo());
        } else {
            User.Login(OnLoginEnd, true);
        }
    }

    void OpenInfoPanel() {
        Debug.Log(ui + "----------");
        UI_UserPanel_New.Creator(ui, this);
    }

    void CloseInfoPanel() {
        infoPanel.SetActive(false);
    }

    void OnLoginEnd_OpenInfoPanel(UserInfo ui) {
        SetUserInfo(ui);
        OpenInfoPanel();
    }

    void OnLoginEnd(UserInfo ui) {
        SetUserInfo(ui);

        // Once the sync offer has been declined in this run, login only updates the display.
        if (isCancelServerSave) {
            return;
        }

        // The device key is generated once as a GUID and kept locally, so it identifies this
        // device across runs.
        string key = InternalData.Load<string>("[UserSaveKey]");
        if (key == null || key.Length <= 0) {
            key = Tool.GetGuid();
            InternalData.Save("[UserSaveKey]", key);
        }

        // Matching keys mean this device is already the sync device. A user with no key is offered
        // to make this device the sync device. Otherwise the user may load the cloud save, and
        // declining that leads to the same offer.
        if (key != ui.key) {
            if (ui.key == null || ui.key.Length <= 0) {
                SetUserKeyStart();
            } else {
                UI_Confirmed confirmed = UI_Confirmed.Create("是否载入云存档", "注意：载入云存档后当前存档数据会被覆盖！", LoadUserSave);
                confirmed.E_OnClickNoButton += OnCancelUserSave;
            }
        }
    }

    void SetUserKeyStart() {
        UI_Confirmed confirmed = UI_Confirmed.Create("是否启用云同步", "是否让服务器同步这台设备的游戏存档\n\n<color=red>注意：只有游戏时间大于10分钟的存档才会同步</color>", SetUserKey);
        confirmed.E_OnClickNoButton += OnCancelServerSave;
    }

    void OnCancelServerSave() {
        isCancelServerSave = true;
    }

    /// <summary>
    /// Writes this device's key into the user info and saves it to the server, which makes this
    /// device the sync device.
    /// </summary>
    void SetUserKey() {
        UserInfo ui = User.GetUserInfo();
        if (ui != null) {
            string key = InternalData.Load<string>("[UserSaveKey]");
            ui.key = key;
            User.Save(SetUserKeyEnd);
        }
    }

    void SetUserKeyEnd(JsonTI jti) {
        UI_InfoBox.Create("设置成功", "已成功设置为云同步设备");
    }

    void OnCancelUserSave() {
        SetUserKeyStart();
    }

    void LoadUserSave() {
        loadUserSaveIB = UI_InfoBox.Create("加载云存档中", "加载云存档中，请稍后...");
        // Keeps the loading box up with a minimum show time of 10 while waiting; the reply lowers
        // this to 0 so the box can close.
        loadUserSaveIB.SetMinShowTime(10);
        JsonTI jti = new JsonTI();
        jti.type = "[SAVE]";
        jti.userID = User.GetUserID();
        ClientControl.Send(jti, LoadUserSaveEnd);
    }

    void LoadUserSaveEnd(JsonTI jti) {
        if (loadUserSaveIB != null) {
            loadUserSaveIB.SetContent("加载完成！");
            loadUserSaveIB.SetMinShowTime(0);
            // Each server save entry is written into PlayerPrefs under its own key, overwriting
            // local data. The device key is then stored on the user so this device becomes the
            // sync device.
            if (jti.ssda != null) {
                GameArchive.ServerSaveData[] ssds = jti.ssda.ssds;
                for (int i = 0; i < ssds.Length; i++) {
                    PlayerPrefs.SetString(ssds[i].key, ssds[i].json);
                }
            }
            if (ui != null) {
                string key = InternalData.Load<string>("[UserSaveKey]");
                ui.key = key;
                User.Save(null);
            }
        }
    }

    void SetUserInfo(UserInfo ui) {
        this.ui = ui;
        if (ui == null) {
            Init();
            return;
        }

        // Administrators get a suffix on the shown name, and genuineText is shown only for Steam
        // users.
        nameText.text = ui.name;
        if (ui.isAdministrator) {
            nameText.text += " - (管理员)";
        }
        nameIF.text = ui.name;
        iconImage.sprite = SpriteManager.GetSprite(ui.iconID);
        iconImage_I.sprite = SpriteManager.GetSprite(ui.iconID);

        if (ui.isSteamUser) {
            genuineText.gameObject.SetActive(true);
        } else {
            genuineText.gameObject.SetActive(false);
        }
    }
}
