/*
 * Shows short text messages stacked from the bottom of infoNode; each fades out over one second
 * after its show time runs out. The static API works through the single instance set in Awake, so
 * calls made before any panel exists return null. Messages can also be relayed over the network: a
 * client sends them to the server, and the server shows them locally and broadcasts them to every
 * peer, whose OnRead displays them. Unity error log messages are turned into red entries, which
 * the key check in Update can hide or show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 信息面板
/// </summary>
[FunctionClassInfo(Name = "信息面板")]
public class UI_InfoPanel : MonoBehaviour {

    public RectTransform infoNode; //信息节点
    public GridLayoutGroup grid;

    private Vector2 size;

    public TextAnchor ta = TextAnchor.MiddleLeft;
    public int fontSize = 16;

    /// <summary>
    /// list holds visible entries in creation order; deleteList holds faded, deactivated entries
    /// waiting to be destroyed.
    /// </summary>
    List<UI_TextInfo> list = new List<UI_TextInfo>();
    List<UI_TextInfo> deleteList = new List<UI_TextInfo>();

    static UI_InfoPanel instance;

    /// <summary>
    /// The last panel to wake becomes the static instance; on phones its bottom edge is lifted to
    /// 200 units.
    /// </summary>
    void Awake()
    {
        instance = this;

        if (Data.GamePlatform == GamePlatform.Phone)
        {
            GetComponent<RectTransform>().offsetMin = new Vector2(GetComponent<RectTransform>().offsetMin.x,200);
        }
    }
    void Start()
    {
        RegiOnReadEvent();
    }

    void Update()
    {
        if (XInput.IsPressControlKey(1) && XInput.IsPressKey(KeyCode.CapsLock))
        {
            ErrorLogEnable = !ErrorLogEnable;
        }

        // Once showTime reaches zero, alpha falls linearly from 1 to 0 over one second. The entry
        // is then deactivated and moved to deleteList, and i is decremented so the next entry,
        // which has shifted down, is not skipped.
        for (int i = 0; i < list.Count; i++) //计时
        {
            list[i].showTime -= Time.deltaTime;
            if (list[i].showTime <= 0)
            {
                list[i].alphaChangeTime_ += Time.deltaTime;

                Color co = list[i].color;
                co.a = Mathf.Lerp(1,0,list[i].alphaChangeTime_);
                list[i].color = co;

                if (list[i].alphaChangeTime_ >= 1) //渐变透明
                {
                    list[i].gameObject.SetActive(false);
                    deleteList.Add(list[i]);
                    list.RemoveAt(i);
                    i--;
                }
            }
        }
        // Destruction is batched. Once more than 50 faded entries pile up, i stays at 50 because
        // the decrement and increment cancel, so the entry at index 50 is destroyed and removed
        // repeatedly until exactly 50 remain.
        if (deleteList.Count > 50) //按计划执行销毁
        {
            for (int i = 50; i < deleteList.Count; i--, i++)
            {
                Destroy(deleteList[i].gameObject);
                deleteList.RemoveAt(i);
            }
        }

        InfoSort();
    }
    /// <summary>
    /// Lays entries out bottom-up: the newest sits at y 0 and each older one above it, each sized
    /// to its preferred height. For example, a newest height of 20 and an older height of 30 place
    /// the older one at y 20 and grow infoNode to 50. Inactive entries take no space.
    /// </summary>
    void InfoSort()
    {
        size = infoNode.sizeDelta;
        size.y = 0;
        for (int i = list.Count-1; i >=0; i--)
        {
            if (!list[i].gameObject.activeSelf)
            {
                continue;
            }
            list[i].rectTransform.anchoredPosition = new Vector2(0,size.y);
            list[i].rectTransform.sizeDelta = new Vector2(list[i].rectTransform.sizeDelta.x,list[i].preferredHeight);
            size.y += list[i].rectTransform.sizeDelta.y;
        }

        infoNode.sizeDelta = size;
    }

    public static UI_InfoPanel Instance {
        get {
            return instance;
        }
    }

	/// <summary>
    /// 添加信息 - 显示时间设置为0表示永久，设置为-1，表示自动
    /// </summary>
	[FunctionInfoAttribute(Name = "添加信息",Text = "为信息面板添加·,显示·秒",Explain = "显示时间 = 0 表示永久， < 0 表示自动")]
    public static UI_TextInfo AddInfo(string info, float showTime = -1)
    {
        if (Instance)
        {
            return Instance.AddInfo_(info, showTime);
        }

        return null;
    }

    /// <summary>
    /// Subscribes the instance's OnRead to network reads at most once per instance, guarded by
    /// isRegiOnReadEvent; it does nothing when there is no instance.
    /// </summary>
    static void RegiOnReadEvent()
    {
        if (Instance == null)
        {
            return;
        }

        if (Instance.isRegiOnReadEvent)
        {
            return;
        }

        NetManager.GetInstance().De_Read += Instance.OnRead;
        Instance.isRegiOnReadEvent = true;
    }

    bool isRegiOnReadEvent;

    public const string ADDINFO = "[AddInfo]";
    public const string CLEARANDADDINFO = "[ClearAndAddInfo]";

    /// <summary>
    /// A server shows and broadcasts the message itself; a client only sends it to the server,
    /// which relays it to all peers. Only the text is sent, so showTime does not travel and
    /// receivers use the automatic duration.
    /// </summary>
    public static void AddInfo_Net(string info, float showTime = -1)
    {
        if (NetManager.GetInstance().IsConnect())
        {
            if (NetManager.GetInstance().IsServer)
            {
                SendAddInfoMessage(info, showTime);
            }
            else if (NetManager.GetInstance().IsClient)
            {
                NetManager.GetInstance().SendToServer(NetMessage.Create(ADDINFO,info));
            }
        }
    }
    public static void ClearAndAddInfo_Net(string info,float showTime = -1)
    {
        if (NetManager.GetInstance().IsConnect())
        {
            if (NetManager.GetInstance().IsServer)
            {
                SendClearAndAddInfoMessage(info,showTime);
            }
            else if (NetManager.GetInstance().IsClient)
            {
                NetManager.GetInstance().SendToServer(NetMessage.Create(CLEARANDADDINFO,info));
            }
        }
    }
    static void SendAddInfoMessage(string info, float showTime = -1)
    {
        AddInfo(info,showTime);
        NetManager.GetInstance().SendAll(NetMessage.Create(ADDINFO,info));
    }
    static void SendClearAndAddInfoMessage(string info, float showTime = -1)
    {
        ClearAndAddInfo(info,showTime);
        NetManager.GetInstance().SendAll(NetMessage.Create(CLEARANDADDINFO,info));
    }
    /// <summary>
    /// The server treats an incoming message as a request and rebroadcasts it through the Send
    /// methods; clients just display it.
    /// </summary>
    void OnRead(NetCallbackInfo nci)
    {
        if (nci.type == ADDINFO)
        {
            if (NetManager.GetInstance().IsServer)
            {
                SendAddInfoMessage(nci.GetString());
            }
            else if (NetManager.GetInstance().IsClient)
            {
                AddInfo(nci.GetString());
            }
        }
        else if (nci.type == CLEARANDADDINFO)
        {
            if (NetManager.GetInstance().IsServer)
            {
                SendClearAndAddInfoMessage(nci.GetString());
            }
            else if (NetManager.GetInstance().IsClient)
            {
                ClearAndAddInfo(nci.GetString());
            }
        }
    }

    /// <summary>
    /// 清除并添加信息 - 显示时间设置为0表示永久，设置为-1，表示自动
    /// </summary>
    [FunctionInfoAttribute(Name = "清空并添加信息",Text = "清除当前信息面板并且添加·,显示·秒",Explain = "显示时间 =0 表示永久， <0 表示自动")]
    public static UI_TextInfo ClearAndAddInfo(string info,float showTime = -1)
    {
        if (Instance)
        {
            ClearInfo();
            return Instance.AddInfo_(info, showTime);
        }

        return null;
    }

    /// <summary>
    /// 清空信息
    /// </summary>
    [FunctionInfoAttribute(Name = "清空信息")]
    public static void ClearInfo()
    {
        // Marks each entry to skip its fade, then runs Update at once, so all of them are
        // deactivated in this call rather than on the next frame.
        for (int i = 0; i < Instance.list.Count; i++)
        {
            Instance.list[i].Remove(true);
        }

        Instance.Update();
    }

    /// <summary>
    /// Builds a Text object under infoNode, anchored and pivoted at bottom-centre so that
    /// InfoSort's y offsets count from the bottom. A showTime below 0 becomes 3 s plus 0.25 s per
    /// character (a 20-character message shows for 8 s), and 0 becomes 86400 s. raycastTarget is
    /// off so the text does not catch clicks. A null info returns null and adds nothing.
    /// </summary>
    public UI_TextInfo AddInfo_(string info, float showTime = -1)
    {
        if (info == null)
        {
            return null;
        }

        UI_TextInfo ti = new GameObject("Text").AddComponent<UI_TextInfo>();
        UI_TextInfo.lastCreatedTextInfo = ti;
        ti.font = FontManager.GetInstance().defaultFont;
        ti.transform.SetParent(infoNode,false);
        ti.rectTransform.sizeDelta = infoNode.sizeDelta;
        ti.rectTransform.anchorMin = new Vector2(0.5f,0);
        ti.rectTransform.anchorMax = new Vector2(0.5f,0);
        ti.rectTransform.pivot = new Vector2(0.5f,0);

        ti.SetText(info);
        ti.fontSize = fontSize;
        ti.alignment = ta;
        list.Add(ti);

        if (showTime < 0)
        {
            showTime = 3 + info.Length * 0.25f;
        }
        else if (showTime == 0)
        {
            showTime = 60*60*24;
        }
        ti.showTime = showTime;

        ti.raycastTarget = false;

        return ti;
    }

    /// <summary>
    /// 文本信息类
    /// </summary>
    [FunctionClassInfo(Name = "文本信息")]
    public class UI_TextInfo : Text
    {
        /// <summary>
        /// Update lowers showTime here; once it reaches zero, Update raises alphaChangeTime_ from 0
        /// to 1 during the fade.
        /// </summary>
        public float showTime;
        public float alphaChangeTime_;

        public bool isErrorLog = false;        

        /// <summary>
        /// 最后创建的文本信息
        /// </summary>
        [FunctionInfoAttribute(Name = "最后创建的文本信息")]
        public static UI_TextInfo lastCreatedTextInfo;

        /// <summary>
        /// 设置文本信息和显示时间
        /// </summary>
        [FunctionInfoAttribute(Name = "设置", Text = "设置·的文本信息为·，显示时间为·")]
        public void Set(string text,float time = -1)
        {
            SetText(text);
            SetTime(time);
        }

        /// <summary>
        /// 设置文本信息
        /// </summary>
        [FunctionInfoAttribute(Name = "设置文本信息", Text = "设置·的文本信息为·")]
        public void SetText(string text)
        {
            // Passes the text through TextData.GetText before it is displayed.
            text = TextData.GetText(text);     
            this.text = text;
        }
        /// <summary>
        /// 获取文本信息
        /// </summary>
        [FunctionInfoAttribute(Name = "文本信息", Text = "·的文本信息", Type = "R")]
        public string GetText(string text)
        {
            return this.text;
        }

        /// <summary>
        /// 设置显示时间
        /// </summary>
        [FunctionInfoAttribute(Name = "设置显示时间", Text = "设置·的显示时间为·")]
        public void SetTime(float time)
        {
            showTime = time;
        }
        /// <summary>
        /// 获取显示时间
        /// </summary>
        [FunctionInfoAttribute(Name = "显示时间", Text = "·的显示时间", Type = "R")]
        public float GetTime()
        {
            return showTime;
        }

        /// <summary>
        /// 删除文本信息
        /// </summary>
        [FunctionInfoAttribute(Name = "删除", Text = "删除·，不使用透明度渐变·")]
        public void Remove(bool unChange = false)
        {
            // Setting showTime to 0 starts the fade on the next Update. With unChange set, the
            // fade counter is already at 1, so the entry disappears at once.
            if (unChange)
            {
                alphaChangeTime_ = 1;
            }

            showTime = 0;
        }
    }

    /// <summary>
    /// The log handler is attached only while the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }
    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    bool errorLogEnable = true;
    /// <summary>
    /// Changing the flag also hides or shows error entries that are already on screen.
    /// </summary>
    bool ErrorLogEnable {
        get {
            return errorLogEnable;
        }
        set {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].isErrorLog)
                {
                    list[i].gameObject.SetActive(value);
                }
            }
            errorLogEnable = value;
        }
    }

    /// <summary>
    /// Error messages containing any of these substrings are not shown.
    /// </summary>
    string[] shieldErrorLog = new string[] 
    {
        "Did you forget to make the texture readable"
    };
    
    /// <summary>
    /// Only LogType.Error messages become entries, and only while error display is on and
    /// GameData's closeErrorLog is not set.
    /// </summary>
    void HandleLog(string message, string stackTrace, LogType type)
    {
        if (!ErrorLogEnable)
        {
            return;
        }

        if (GameData.GetInstance().Gatd.closeErrorLog)
        {
            return;
        }

        if (type == LogType.Error)
        {
            for (int i = 0; i < shieldErrorLog.Length; i++)
            {
                if (message.Contains(shieldErrorLog[i]))
                {
                    return;
                }
            }

            UI_TextInfo t = AddInfo("<color=red>[错误]：" + message + "</color> - 按下 Ctrl + Capslk 关闭");
            t.isErrorLog = true;
        }
    }
}
