/*
 * Makes each <a href=value>text</a> in the Text clickable. GetOutputText strips every tag and
 * records where each link's text falls in the stripped string. OnPointerClick maps the click point
 * to a character index in that string and raises onHrefClick with the value of the link whose
 * range holds it. Both steps are redone from the current text on every click.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 带超链接的文本：文本中的 &lt;a href=值&gt;文字&lt;/a&gt; 被点击时发出 onHrefClick(值)
/// </summary>
public class LinkImageText : Text, IPointerClickHandler
{
    public class HrefClickEvent : UnityEvent<string> { }

    /// <summary>超链接被点击</summary>
    public HrefClickEvent onHrefClick = new HrefClickEvent();

    class HrefInfo
    {
        public int startIndex;
        public int endIndex;
        public string name;
    }

    /// <summary>
    /// The link value runs up to the first '&gt;' and cannot contain spaces or newlines. The link
    /// text is matched lazily up to the nearest &lt;/a&gt;, and Singleline lets it span lines.
    /// </summary>
    private static readonly Regex hrefRegex = new Regex(@"<a href=([^>\n\s]+)>(.*?)(</a>)", RegexOptions.Singleline);
    private static readonly Regex tagRegex = new Regex(@"<[^>]*>");

    /// <summary>
    /// 去掉标签后的显示文字，并记下每个超链接在其中的位置
    /// </summary>
    string GetOutputText(List<HrefInfo> hrefs)
    {
        string output = string.Empty;
        int index = 0;
        foreach (Match match in hrefRegex.Matches(text))
        {
            output += tagRegex.Replace(text.Substring(index, match.Index - index), string.Empty);
            HrefInfo hi = new HrefInfo();
            hi.name = match.Groups[1].Value;
            // Ranges are half-open offsets into output: "ab<a href=x>cd</a>e" gives "abcde", with
            // x at start 2 and end 4.
            hi.startIndex = output.Length;
            output += tagRegex.Replace(match.Groups[2].Value, string.Empty);
            hi.endIndex = output.Length;
            hrefs.Add(hi);
            index = match.Index + match.Length;
        }
        output += tagRegex.Replace(text.Substring(index), string.Empty);
        return output;
    }

    /// <summary>
    /// 点击：按字号排版（每字一格、自动换行）找出点中的字，在超链接内则发出事件
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 lp;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out lp))
            return;

        List<HrefInfo> hrefs = new List<HrefInfo>();
        string output = GetOutputText(hrefs);
        Rect r = rectTransform.rect;
        float size = fontSize > 0 ? fontSize : 14;
        int perLine = Mathf.Max(1, (int)(r.width / size));
        int col = (int)((lp.x - r.xMin) / size);
        int line = (int)((r.yMax - lp.y) / size);
        if (col < 0 || col >= perLine || line < 0)
            return;
        int charIndex = line * perLine + col;
        if (charIndex >= output.Length)
            return;

        for (int i = 0; i < hrefs.Count; i++)
        {
            if (charIndex >= hrefs[i].startIndex && charIndex < hrefs[i].endIndex)
            {
                onHrefClick.Invoke(hrefs[i].name);
                return;
            }
        }
    }
}
