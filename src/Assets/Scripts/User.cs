/*
 * Keeps the logged-in account and runs the login exchange with the game server. Login returns at
 * once through SendCallback if an account is already loaded. Otherwise it picks an id: the one
 * saved under USERKEY, or a fixed developer id in the editor, or a stored or newly generated "TA_"
 * anonymous id on other non-phone builds; on phones with no saved id it starts QQ authorization
 * through ShareSDK instead. Each path sends a "[UI]" query whose reply reaches Login_Callback.
 * That method follows an alias id in AA, registers the pending info_T with "<UI>" when the server
 * answers "Null", or accepts the returned account. SendCallback then updates the progress box,
 * fires the one-shot callback and saves non-anonymous ids.
 */
using System.Collections;
using UnityEngine;
using cn.sharesdk.unity3d;
using System;

public class UserInfo
{
    /// <summary>
    /// When a server reply has a non-empty AA, Login_Callback queries that id instead of accepting
    /// this account.
    /// </summary>
    public string id, iconID, name, AA, key;
    public AdministratorInfo ai;
    [Newtonsoft.Json.JsonIgnore]
    public bool isSteamUser = false;
    /// <summary>
    /// Admin status is simply whether ai exists; setting true creates an empty AdministratorInfo,
    /// and setting false leaves ai unchanged.
    /// </summary>
    public bool isAdministrator
    {
        set
        {
            if (value && ai == null) ai = new AdministratorInfo();
        }
        get
        {
            return ai != null;
        }
    }
    /// <summary>
    /// Returns false for any user without administrator info.
    /// </summary>
    public bool CanDeletePM()
    {
        if (ai != null) return ai.dpm;
        return false;
    }

    /// <summary>
    /// Fills in a default name the first time it is read; returns null for non-administrators.
    /// </summary>
    public string AdministratorName()
    {
        if (ai != null)
        {
            if (ai.name == null) ai.name = "管理员";
            return ai.name;
        }
        return null;
    }

    public class AdministratorInfo
    {
        public string name;
        public string[] lc; //查看关卡
        public bool dl;     //上传/删除关卡
        public bool drl;    //排行榜
        public bool dpm;    //消息
    }
}

public class User
{
    public delegate void D_Callback(UserInfo ui);
    /// <summary>
    /// info is the accepted account, and GetUserInfo returns null until a login completes; info_T
    /// holds a candidate built locally, which is registered with the server if unknown and copied
    /// into info when accepted.
    /// </summary>
    private UserInfo info;
    //使用匿名账号
    private UserInfo info_T;
    private const string AIKESIID = "DEV_ACCOUNT_ID_PLACEHOLDER";
    private const string AIKESINAME = "Belvanex";
    private const string AIKESICON = "Belvanex";
    private const string DEFICON = "Brick_Spikes";

    private static User instance;

    /// <summary>
    /// One-shot: SendCallback invokes it once and then clears it; calling Login again before a
    /// reply arrives replaces it.
    /// </summary>
    public D_Callback De_LoginCallback;

    /// <summary>
    /// USERKEY stores the last accepted non-anonymous id; USERKEY_TA stores the device's anonymous
    /// id.
    /// </summary>
    private const string USERKEY = "[User]";
    private const string USERKEY_TA = "[User_TA]";

    private static ShareSDK shareSdk;


    #region 获取用户
    public static UserInfo GetUserInfo() { return GetInstance().info; }
    public static string GetUserID()
    {
        if (GetInstance().info != null)
            return GetInstance().info.id;
        else
            return null;
    }
    #endregion

    public static User GetInstance()
    {
        if (instance == null)
        {
            instance = new User();
        }
        return instance;
    }
    
    /// <summary>
    /// Shared progress box; OnCloseInfoBox sets it back to null, and each login path opens a box
    /// only while it is null.
    /// </summary>
    private static UI_InfoBox ib;
    public static QQuserInfo CurrentQQuserInfo;
    private static bool createLoginInfoBox = true;

    #region 清除
    /// <summary>
    /// Dropping the singleton discards info, info_T and any pending callback. Only USERKEY is
    /// removed, so a later desktop login reuses the stored anonymous id.
    /// </summary>
    public static void Clear()
    {
        instance = null;
        
        if (PlayerPrefs.HasKey(USERKEY))
            PlayerPrefs.DeleteKey(USERKEY);
    }
    #endregion

    public class QQuserInfo
    {
        public string userID = string.Empty;
        public string userName = string.Empty;
        public string userIcon = string.Empty;
        public string token = string.Empty;
        public string refresh_token = string.Empty;
        public string userGender = string.Empty;

        public string tokenSecret = string.Empty;
        public string unionID = string.Empty;
        public int openID = 0;
        public int expiresIn = 0;
        public long expiresTime = 0;

        public QQuserInfo() { }
        public QQuserInfo(string uID, string uName, string uIcon, string uToken)
        {
            this.userID = uID;
            this.userName = uName;
            this.userIcon = uIcon;
            this.token = uToken;
        }
    }

    public static bool IsHasUserKey()
    {
        return PlayerPrefs.HasKey(USERKEY);
    }

    #region 登录
    public static void Login(D_Callback callback, bool createLoginInfoBox = true)
    {
        GetInstance().De_LoginCallback = callback;
        // Already logged in: report the existing account without contacting the server.
        if (GetInstance().info != null)
        {
            SendCallback();
            return;
        }

        // With no network, a message is shown and the callback is never invoked.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            UI_InfoBox.Create("无法登陆账号", "当前无网络连接，无法登陆账号！");
            return;
        }

        string id = null;
        if (PlayerPrefs.HasKey(USERKEY))
        {
            id = PlayerPrefs.GetString(USERKEY);
        }
        else//不存在本地账号
        {
            // On phones with no saved id, login goes to QQ authorization; the createLoginInfoBox
            // argument is not applied on this path.
            if (Data.GamePlatform == GamePlatform.Phone)
            {
                Login_QQ();
                return;
            }
            else
            {
                // In the editor the fixed developer account is used, and its id is not written to
                // USERKEY_TA.
                if (Application.isEditor)
                {
                    //登录开发者账号
                    GetInstance().info_T = new UserInfo();
                    GetInstance().info_T.id = AIKESIID;
                    GetInstance().info_T.name = AIKESINAME;
                    GetInstance().info_T.iconID = DEFICON;
                    id = AIKESIID;
                }
                else
                {
                    GetInstance().info_T = new UserInfo();
                    GetInstance().info_T.name = "未命名的用户";
                    GetInstance().info_T.iconID = DEFICON;

                    // Reusing the stored anonymous id keeps one account per device; the id is
                    // written back on every such login.
                    if (PlayerPrefs.HasKey(USERKEY_TA))
                    {
                        id = PlayerPrefs.GetString(USERKEY_TA);
                    }
                    else
                    {
                        id = CreateTemporaryAccounts();
                    }

                    GetInstance().info_T.id = id;
                    PlayerPrefs.SetString(USERKEY_TA, GetInstance().info_T.id);
                }
            }
        }
        // Stored in the static field because Login(string) and its progress box read it from
        // there.
        User.createLoginInfoBox = createLoginInfoBox;
        Login(id);
    }

    /// <summary>
    /// Sends the "[UI]" query and hooks OnLoginError for transport failures. A progress box with a
    /// 10-second timer opens only if none is already open and boxes are allowed.
    /// </summary>
    private static void Login(string id)
    {
        ClientControl.SendInfo info = ClientControl.Send("[UI]", id, Login_Callback);
        info.De_errorCallback += OnLoginError;
        if (ib == null && createLoginInfoBox)
        {
            ib = UI_InfoBox.Create("登录账号中", "登录账号中请稍后...");
            ib.SetCloseButtonActive(false);
            ib.E_OnClose += OnCloseInfoBox;
            ib.SetTimer(10);
            ib.E_OnTimerExpires += OnInfoBoxTimerExpires;
        }
    }

    private static void OnLoginError(Exception ex)
    {
        if (ib == null)
        {
            UI_InfoBox.Create("登录失败", "登录失败！\n" + ex.Message);
        }
        else
        {
            ib.SetLabel("登录失败");
            ib.SetContent("登录失败！\n" + ex.Message);
            ib.SetCloseButtonActive(true);
            ib.SetTimer(-1);
        }
    }
    #endregion

    #region 匿名账号
    /// <summary>
    /// The "TA_" prefix marks anonymous ids; SendCallback relies on it to avoid saving them under
    /// USERKEY.
    /// </summary>
    public static string CreateTemporaryAccounts()
    {
        return "TA_" + Tool.GetGuid(null);
    }
    #endregion

    #region 保存
    /// <summary>
    /// Pushes the current account with the same "&lt;UI&gt;" type that is used for registration.
    /// </summary>
    public static void Save(ClientControl.D_Callback_JTI callback)
    {
        ClientControl.Send(new JsonTI() { type = "<UI>", userInfo = GetInstance().info }, callback);
    }
    #endregion

    private static ShareSDK ShareSdk
    {
        get
        {
            if (shareSdk == null)
            {
                shareSdk = ShareSDK.GetInstance();
            }
            return shareSdk;
        }
    }

    #region QQ登录

    /// <summary> 使用QQ登录账号 </summary>
    public static void Login_QQ()
    {
        // Without a ShareSDK instance, nothing happens and no box is shown.
        if (ShareSdk == null)
        {
            return;
        }
        Debug.Log("LoginQQ");

        // An open box means a login is already under way, so a second request is ignored; QQ gets
        // a longer 20-second timer.
        if (ib == null)
        {
            ib = UI_InfoBox.Create("正在使用QQ登入", "正在使用QQ登入，请稍后！");
            ib.SetCloseButtonActive(false);
            ib.E_OnClose += OnCloseInfoBox;
            ib.SetTimer(20);
            ib.E_OnTimerExpires += OnInfoBoxTimerExpires;
        }
        else return;

        // The client connection is closed before control is handed to QQ authorization.
        ClientControl.Close(false);

        // The outcome of authorization arrives in AuthResultHandler.
        ShareSdk.authHandler = AuthResultHandler;
        ShareSdk.Authorize(PlatformType.QQ);
    }

    private static void OnCloseInfoBox()
    {
        ib = null;
    }

    /// <summary>
    /// Expiry does not cancel the login; it only relabels the box and lets the user close it, and a
    /// late reply can still succeed.
    /// </summary>
    private static void OnInfoBoxTimerExpires()
    {
        if (ib)
        {
            ib.SetLabel("登录时间过长！");
            ib.SetContent("登录时间过长！\n\n你可以继续等待，或点击确定关闭该窗口。");
            ib.SetCloseButtonActive(true);
        }
    }

    /// <summary>
    /// 身份验证
    /// </summary>
    /// <param name="reqID"></param>
    /// <param name="state"></param>
    /// <param name="type"></param>
    /// <param name="result"></param>
    private static void AuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // On success, a candidate account is built from QQ's userID and nickname so Login_Callback
        // can register it if the server does not know it.
        if (state == ResponseState.Success)
        {
            Debug.Log("authorize success !授权成功!");
            if (ib)
            {
                ib.SetLabel("授权成功！");
                ib.SetContent("授权成功！请等待服务器响应！");
            }
            GetInstance().info_T = new UserInfo();
            GetInstance().info_T.id = result["userID"].ToString();
            GetInstance().info_T.iconID = DEFICON;
            GetInstance().info_T.name = result["nickname"].ToString();
            ClientControl.Send("[UI]", GetInstance().info_T.id, Login_Callback);
        }
        else if (state == ResponseState.Fail)
        {
            Debug.Log("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            if (ib)
            {
                ib.SetLabel("使用QQ登录失败！");
                ib.SetContent("使用QQ登录失败！\n\n" + result["msg"]);
                ib.SetCloseButtonActive(true);
                ib.SetTimer(-1);
            }
        }
        else if (state == ResponseState.Cancel)
        {
            if (ib)
            {
                ib.SetLabel("取消登录！");
                ib.SetContent("已取消登录！");
                ib.SetCloseButtonActive(true);
                ib.SetTimer(-1);
            }
            Debug.Log("cancel !");
        }
    }
    #endregion

    #region Login及Add回调

    /// <summary>
    /// A reply with user info either redirects through AA or becomes the logged-in account; a reply
    /// without it either triggers registration or reports failure.
    /// </summary>
    public static void Login_Callback(JsonTI jti)
    {
        if (jti.userInfo != null)
        {
            // For example, a reply whose AA is "X" causes a new "[UI]" query for "X", and the
            // account from that reply is the one accepted.
            if (jti.userInfo.AA != null && jti.userInfo.AA.Length > 0)
            {
                ClientControl.Send("[UI]", jti.userInfo.AA, Login_Callback);
            }
            else
            {
                GetInstance().info = jti.userInfo;
                SendCallback();
            }
        }
        else
        {
            //如果服务器没有该账户，则立即访问服务器注册
            Debug.Log(jti.content + "___" + GetInstance().info_T);
            // The server's "Null" content means the id is unknown; the same JsonTI is reused as a
            // "<UI>" registration carrying info_T.
            if (jti.content == "Null" && GetInstance().info_T != null)
            {
                jti.type = "<UI>";
                jti.userInfo = GetInstance().info_T;
                ClientControl.Send(jti, Add_Callback);
            }
            else if (ib != null)
            {
                ib.SetLabel("登入失败！");
                ib.SetContent("登入失败！");
                ib.SetCloseButtonActive(true);
                ib.SetTimer(-1);
                // Clear also forgets the saved id, so the next Login does not retry the same saved
                // account.
                Clear();
            }
            else
            {
                UI_InfoBox.Create("登入失败！", "登入失败！");
            }
        }
    }
    /// <summary>
    /// Only a "Y" reply counts as success, and then the candidate info_T becomes the logged-in
    /// account.
    /// </summary>
    public static void Add_Callback(JsonTI jti)
    {
        if (jti.content != "Y")
        {
            UI_InfoBox.Create("注册失败！", "注册失败！");
            return;
        }
        GetInstance().info = GetInstance().info_T;
        SendCallback();
    }

    /// <summary>
    /// Expects info to be set, since every caller reaches it after assigning info or finding it
    /// already present.
    /// </summary>
    private static void SendCallback()
    {
        if (ib)
        {
            ib.SetLabel("登录成功！");
            ib.SetContent("账号登录成功！");
            ib.SetCloseButtonActive(true);
            ib.SetTimer(-1);
        }

        //是使用steam登录的
        if (GetInstance().info.id.IndexOf("S_") == 0)
        {
            // Ids beginning with "S_" are flagged as isSteamUser; the flag is ignored in JSON, so
            // Save does not send it.
            GetInstance().info.isSteamUser = true;
        }
        
        // The id is saved only when a callback was pending, so a repeat SendCallback with no
        // waiting caller writes nothing.
        if (GetInstance().De_LoginCallback != null)
        {
            GetInstance().De_LoginCallback(GetInstance().info);
            GetInstance().De_LoginCallback = null;

            if(GetInstance().info.id.IndexOf("TA_") != 0)
                PlayerPrefs.SetString(USERKEY, GetInstance().info.id);
        }
    }
    #endregion
}
