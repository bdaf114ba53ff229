/*
 * Shows hint texts in a speech bubble one at a time, each for its own number of seconds. Texts
 * wait in a queue. Update counts down the current text in unscaled time, then shows the next
 * queued text, or hides the bubble when the queue is empty. SetTextContent drops everything queued
 * and shows its text at once. Instance makes the UI prefab on first use only when no instance has
 * run Awake yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 艾克斯：编辑器中的助手，用对话气泡依次显示提示文字
/// </summary>
public class UI_Aikesi : MonoBehaviour
{
    /// <summary>
    /// 一条提示：文字与显示时间
    /// </summary>
    public class TextContent
    {
        public string text;
        public float time;

        public TextContent(string text, float time)
        {
            this.text = text;
            this.time = time;
        }
    }

    /// <summary>对话气泡</summary>
    public GameObject bubble;
    /// <summary>气泡中的文字</summary>
    public Text text;

    /// <summary>
    /// Awake sets this, so a panel already in the scene is used and the getter creates none.
    /// </summary>
    private static UI_Aikesi instance;
    private Queue<TextContent> queue = new Queue<TextContent>();
    /// <summary>
    /// A null value means no bubble is showing; AddTextContent checks it to decide whether to show
    /// a text now or leave it queued.
    /// </summary>
    private TextContent current;
    /// <summary>
    /// Counts down in unscaled seconds, so hints keep advancing while Time.timeScale is 0.
    /// </summary>
    private float time_;

    public static UI_Aikesi Instance
    {
        get
        {
            if (instance == null)
            {
                instance = OBJ.CreateUI("UI/UI_Aikesi").GetComponent<UI_Aikesi>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        bubble.SetActive(false);
    }

    /// <summary>
    /// 立即显示这条提示（清除排队的提示）
    /// </summary>
    public void SetTextContent(TextContent tc)
    {
        queue.Clear();
        Show(tc);
    }

    /// <summary>
    /// 排队显示一条提示
    /// </summary>
    public void AddTextContent(string text, float time)
    {
        queue.Enqueue(new TextContent(text, time));
        // Example: two 2-second texts added while idle: the first shows at once and Update shows
        // the second after 2 s.
        if (current == null)
        {
            Show(queue.Dequeue());
        }
    }

    /// <summary>
    /// 排队显示一条帮助提示（黄色）
    /// </summary>
    public void AddHelpTextContent(string text, float time)
    {
        AddTextContent("<color=yellow>" + text + "</color>", time);
    }

    void Show(TextContent tc)
    {
        current = tc;
        time_ = tc.time;
        text.text = tc.text;
        bubble.SetActive(true);
    }

    void Update()
    {
        if (current == null)
            return;
        time_ -= Time.unscaledDeltaTime;
        // A text with time 0 or less stays up for a single frame.
        if (time_ > 0)
            return;
        if (queue.Count > 0)
        {
            Show(queue.Dequeue());
        }
        else
        {
            current = null;
            bubble.SetActive(false);
        }
    }
}
