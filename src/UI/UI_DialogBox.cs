/*
 * Runs one shared dialog box that shows a portrait, a bold name and paged content, with an
 * optional typewriter reveal. Create builds the single instance or reactivates it, splits the
 * content into pages on '&', and resets the page and reveal indexes. While showSpeed is above 0,
 * Update reveals one more character each time the accumulated time reaches showSpeed. Space or a
 * click goes through Next_, which first skips the reveal, then turns the page, and after the last
 * page closes the box. The static wrappers do nothing or return null when no instance exists,
 * except Close, which still fires its end event.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


[FunctionClassInfo(Name = "对话框")]
public class UI_DialogBox : MonoBehaviour
{

    static UI_DialogBox instance;
    public static UI_DialogBox Instance { get { return instance; } }

    /// <summary>
    /// 当对话框进入下一阶段
    /// </summary>
    [FunctionInfo(Name ="当对话框进入下一阶段")]
    public static event Data.D_Void E_OnDialogBoxNext;

    public Text text;    //文字
    public Image image;     //图片

    string textName = string.Empty;    //姓名
    string textContent = string.Empty;     //内容

    /// <summary>
    /// Pages of the current dialog; Create always leaves at least one entry.
    /// </summary>
    string[] textContentArray;            //内容序列
    int currentTextContentIndex;        //当前内容
    /// <summary>
    /// Number of characters of textContent currently shown; at or above its length, the full text
    /// is shown.
    /// </summary>
    int currentShowIndex;                //设当前为止

    /// <summary>
    /// Seconds per revealed character; 0 or less shows the whole page at once.
    /// </summary>
    float showSpeed;          //文字显示速度
    /// <summary>
    /// Time accumulated towards the next character; Create does not reset it.
    /// </summary>
    float showSpeed_;

    /// <summary>
    /// When above 0, SetText derives showSpeed from this for every page, which overrides
    /// SetShowSpeed.
    /// </summary>
    float showTime;    //显示文字时间(会通过内容重新计算文字其显示速度)

    /// <summary>
    /// 当对话框结束
    /// </summary>
    [FunctionInfo (Name ="当对话框结束")]
    public static event Data.D_Void E_OnDialogBoxEnd;

    #region 特征方法
    public static bool IsOpen()
    {
        return instance && instance.gameObject.activeSelf == true;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }
    #endregion

    #region 对外方法

    #region 创建
    /// <summary>
    /// 创建单位对话框
    /// </summary>
    [FunctionInfo(Name = "创建对话框(使用单位)", Text = "创建一个对话框，使用单位·，内容为·")]
    public static UI_DialogBox Create_Unit(Unit unit, string content)
    {
        return Create(unit.UD.GetSprite(), unit.UD.name, content);
    }

    /// <summary>
    /// 创建系统对话框
    /// </summary>
    public static UI_DialogBox Create_System(string content)
    {
        content = TextData.GetText(content);
        var v = Create(
            SpriteManager.GetBelvanexSprite(),
            "Belvanex(作者)",
            content
            );
        return v;
    }

    /// <summary>
    /// 创建文本对话框
    /// </summary>
    [FunctionInfo(Name = "创建对话框(使用文本)", Text = "创建一个对话框，使用图片·，内容为·")]
    public static UI_DialogBox Create_Text(Sprite sp , string content)
    {
        return Create(sp,string.Empty,content);
    }

    /// <summary>
    /// 创建对话框
    /// </summary>
    /// <param name="sp">对话框图片</param>
    /// <param name="name">名字</param>
    /// <param name="content">内容</param>
    [FunctionInfo(Name = "创建对话框", Text = "创建一个对话框，使用图片·，名字为·，内容为·")]
    static public UI_DialogBox Create(Sprite sp , string name , string content)
    {
        // 实例化或激活 对话框
        if (!instance)
        {
            instance = OBJ.CreateUI("UI/UI_DialogBox").GetComponent<UI_DialogBox>();
        }
        else
        {
            instance.gameObject.SetActive(true);
        }
        // 设置内容
        if (content.IndexOf('&') > 0)
        {
            instance.textContentArray = content.Split('&');
        }
        else
        {
            instance.textContentArray = new string[] { content };
        }

        // Resets so a reused instance starts at page one with nothing revealed. showSpeed and
        // showTime carry over from earlier dialogs.
        instance.currentTextContentIndex=0;        //设置当前为0
        instance.currentShowIndex=0;            //设置当前为止为0

        // 设置图片
        instance.image.sprite = sp;
        // 设置姓名
        instance.SetTextName(name);

        instance.SetTextContent(instance.textContentArray[0]);

        return instance;
    }

    /// <summary>
    /// 设置文字显示完成时间
    /// </summary>
    [FunctionInfo(Name = "设置文字显示完成时间", Text = "设置文字显示时间为·")]
    public static void SetShowTime_(float time)
    {
        if (instance)
        {
            instance.SetShowTime(time);
        }
    }
    public void SetShowTime(float time)
    {
        showTime = time;
        SetText();
    }

    /// <summary>
    /// 设置文字显示速度
    /// </summary>
    [FunctionInfo(Name = "设置文字显示速度", Text = "设置文字显示速度为·")]
    public static void SetShowSpeed_(float speed)
    {
        if (instance)
        {
            instance.SetShowSpeed(speed);
        }
    }
    public void SetShowSpeed(float speed)
    {
        showSpeed = speed;
        SetText();
    }
    #endregion
    
    #region 名字
    public void SetTextName(string name)
    {
        // The stored name carries the bold tags, so even an empty name is not string.Empty
        // afterwards, and SetText still prefixes it with " : ".
        name = "<b>" + name + "</b>";
        textName = name;
        SetText();
    }
    [FunctionInfo(Name = "设置名字", Text = "设置名字为·")]
    public static void TSetTextName(string name)
    {
        if (instance)
        {
            instance.SetTextName(name);
        }
    }

    public string GetTextName()
    {
        return textName;
    }
    [FunctionInfo(Name="名字", Text = "对话框的名字", Type = "R")]
    public static string TGetTextName()
    {
        if (instance)
        {
            return instance.GetTextName();
        }
        return null;
    }
    #endregion

    #region 内容
    public void SetTextContent(string content)
    {
        textContent = content;
        SetText();
    }

    [FunctionInfo(Name = "设置内容", Text = "设置内容为·")]
    public static void TSetTextContent(string content)
    {
        if (instance)
        {
            instance.SetTextContent(content);
        }
    }

    public string GetTextContent()
    {
        return instance.textContent;
    }

    [FunctionInfo(Name = "内容", Text = "对话框的内容", Type = "R")]
    public static string TGetTextContent()
    {
        if (instance)
        {
            return instance.GetTextContent();
        }
        return null;
    }
    #endregion

    #region 文本
    public void SetText()
    {
        var text = textContent;

        if (showTime > 0)
        {
            // Seconds per character. For example, showTime 3 over a 30-character page gives 0.1.
            // An empty page divides by zero and yields infinity, but the next check skips it
            // because nothing is left to reveal.
            showSpeed = showTime / text.Length;
        }

        // During the reveal, only the first currentShowIndex characters are shown; once the index
        // reaches the length, the full text is used.
        if (showSpeed > 0 && currentShowIndex < text.Length)
        {
            text = textContent.Substring(0, currentShowIndex);
        }

        if (textName != string.Empty)
        {
            SetText(textName + " : " + text);
        }
        else
        {
            SetText(text);
        }
    }

    /// <summary>
    /// Writes straight to the UI Text, bypassing name and content. The next SetText() call, such as
    /// a reveal tick in Update, overwrites it.
    /// </summary>
    public void SetText(string text)
    {
        this.text.text = text;
    }

    [FunctionInfo(Name = "设置文本", Text = "设置文本为·")]
    public static void TSetText(string text)
    {
        if (instance)
        {
            instance.SetText(text);
        }
    }

    public string GetText()
    {
        return text.text;
    }

    [FunctionInfo(Name = "文本", Text = "对话框的文本", Type = "R")]
    public static string TGetText()
    {
        if (instance)
        {
            return instance.GetText();
        }
        return null;
    }

    [FunctionInfo(Name = "进入下一阶段" , Explain ="相当于按下 [空格]")]
    public static void Next()
    {
        if (instance)
        {
            instance.Next_();
        }

    }

    [FunctionInfo(Name = "关闭对话框")]
    public static void Close()
    {
        if (instance)
        {
            instance.gameObject.SetActive(false);
        }
        // Fires the end event even when no instance exists.
        if (E_OnDialogBoxEnd != null)
        {
            E_OnDialogBoxEnd();
        }
    }

    public void Next_()
    {
        // 如果当前还有内容就显示更多 , 直到更多为空
        if (currentShowIndex < textContent.Length && showSpeed>0)
        {
            // Jumps to one character short of the end without redrawing. For example, a
            // 20-character page at index 5 moves to 19, and the next reveal tick in Update shows
            // the last character and redraws the full text.
            currentShowIndex = textContent.Length-1;
        }
        // 文字已显示完毕
        else if (++currentTextContentIndex < textContentArray.Length)      //+1后判断是否达到最大
        {
            // 设置更多
            currentShowIndex = 0;
            SetTextContent(textContentArray[currentTextContentIndex]);

            if (E_OnDialogBoxNext != null)
            {
                E_OnDialogBoxNext();
            }
        }
        else  // 关闭对话框
        {
            Close();
        }
    }

    public void OnClick()
    {
        Next();
    }

    private void Update()
    {
        if (showSpeed > 0 && currentShowIndex < textContent.Length)
        {
            showSpeed_ += Time.deltaTime;
            // Reveals at most one character per frame, so a showSpeed shorter than the frame time
            // still reveals at frame rate.
            if (showSpeed_ >= showSpeed)
            {
                showSpeed_ = 0;
                currentShowIndex++;
                SetText();
            }
        }

        if (XInput.IsPressInteractiveKey(XInputKey.Space))
        {
            Next();
        }
    }
    #endregion

    #endregion

}
