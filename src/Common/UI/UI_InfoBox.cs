/*
 * Message box spawned through Create from a prefab inside a common panel. While enabled in the
 * game scene it pauses the game, and it resumes the game when disabled. Update runs three
 * countdowns on unscaled time, so they keep counting whatever Time.timeScale is: an expiry event,
 * a minimum show time that locks the confirm button, and an automatic close. LateUpdate fits the
 * box height to the content. Close raises the instance event and then the static event before
 * destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;

[FunctionClassInfo(Name = "信息框")]
public class UI_InfoBox : MonoBehaviour
{
    public Text labelText;
    public Text contentText;
    public ScrollRect sr;
    public Button  confirmButton;
    public event Data.D_Void E_OnClose;
    public event Data.D_Void E_OnTimerExpires;

    private RectTransform rt;
    private UI_NodeManager nm;
    private UI_Windows windows;

    [FunctionInfoAttribute(Name = "触发的信息框")]
    public static UI_InfoBox TInfoBox;

    private void Awake()
    {
        nm = GetComponent<UI_NodeManager>();
        rt = GetComponent<RectTransform>();
        windows = GetComponent<UI_Windows>();

        if (windows != null)
        {
            windows.E_OnClose += Close;
        }

        // The node manager scrolls this box's ScrollRect.
        nm.currentSR = sr;
    }

    private void OnEnable()
    {
        if (nm)
        {
            // Subscribed on enable and removed on disable, so a re-enabled box does not stack
            // handlers.
            GetComponent<UI_NodeManager>().E_OnClose += Close;
        }

        if(Scene.IsGameScene)
        {
            Game.Pause();
        }
    }

    private void OnDisable()
    {
        if (nm)
        {
            GetComponent<UI_NodeManager>().E_OnClose -= Close;
        }

        if (Scene.IsGameScene)
        {
            Game.Recovery();
        }
    }


    public void SetCloseButtonActive(bool be)
    {
        confirmButton.gameObject.SetActive(be);
    }

    float timerTime;

    public void SetTimer(float time)
    {
        timerTime = time;
    }

    void Update()
    {
        // The expiry event fires once when the time crosses zero. After that timerTime is no
        // longer above 0, so the branch is skipped.
        if (timerTime > 0)
        {
            timerTime -= Time.unscaledDeltaTime;
            if (timerTime <= 0)
            {
                if(E_OnTimerExpires != null)
                {
                    E_OnTimerExpires();
                }
            }
        }

        if(minShowTime > 0)
        {
            minShowTime -= Time.unscaledDeltaTime;
            // Reaching zero runs SetMinShowTime(0), which re-enables the confirm button.
            if (minShowTime <= 0)
            {
                SetMinShowTime(0);
            }
        }

        if(closeTime > 0)
        {
            closeTime -= Time.unscaledDeltaTime;
            if(closeTime <= 0)
            {
                Close();
            }
        }
    }


    [FunctionInfoAttribute(Name = "当信息框关闭")]
    public static event Data.D_Void ET_OnClose;

    public void Close()
    {
        OnClose();
        Destroy(gameObject);
    }

    float closeTime;
    public void SetCloseTime(float time)
    {
        closeTime = time;
    }

    void OnClose()
    {
        if (E_OnClose != null)
        {
            E_OnClose();
        }

        if (ET_OnClose != null)
        {
            // Set just before the static event, so its handlers can read which box closed.
            TInfoBox = this;
            ET_OnClose();
        }
    }
    

    float minY = 200;
    float maxY = 500;
    float currentY;
    Vector2 size;
    void LateUpdate()
    {
        // Height is the content height plus 100, clamped to 200–500. A content height of 50 gives
        // 150 and becomes 200, 300 gives 400, and 600 gives 700 and becomes 500.
        currentY = contentText.GetComponent<RectTransform>().sizeDelta.y + 100;
        size = new Vector2(rt.sizeDelta.x, Mathf.Clamp(currentY, minY, maxY));
        rt.sizeDelta = size;
    }

    void KeyControl()
    {

    }

    [FunctionInfoAttribute(Name = "创建", Text = "创建一个信息框，标题为·，内容为·")]
    static public UI_InfoBox Create(string label, string content)
    {
        UI_InfoBox info = OBJ.CreateUI("UI/UI_InfoBox").GetComponent<UI_InfoBox>();
        info.SetLabel(label);
        info.SetContent(content);

        // Kept for lastCreatedInfoBox readers.
        lastCreatedInfoBox = info;

        UI_Panel.Create(info.transform, UI_Panel.PanelMode.Common);
        return info;
    }


    [FunctionInfoAttribute(Name = "最后创建的信息框", Type = "R")]
    static public UI_InfoBox lastCreatedInfoBox;

    float minShowTime;
    public void SetMinShowTime(float time)
    {
        minShowTime = time;
        // A positive time disables confirm until Update counts it down; zero or less re-enables it
        // at once.
        if (minShowTime > 0)
        {
            confirmButton.interactable = false;
        }
        else
        {
            confirmButton.interactable = true;
        }
    }

    [FunctionInfoAttribute(Name = "设置标题", Text = "设置·的标题为·")]
    public void SetLabel(string label)
    {
        // Text passes through TextData.GetText, so the stored text may differ from the argument.
        labelText.text =TextData.GetText(label);
    }
    [FunctionInfoAttribute(Name = "获取标题", Type = "R")]
    public string GetLabel()
    {
        return labelText.text;
    }

    

    [FunctionInfoAttribute(Name = "设置内容", Text = "设置·的内容为·")]
    public void SetContent(string content)
    {
        contentText.text =TextData.GetText(content);
    }
    [FunctionInfoAttribute(Name = "获取内容", Type = "R")]
    public string GetContent()
    {
        return contentText.text;
    }
}
