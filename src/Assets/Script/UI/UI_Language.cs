/*
 * At Start, replaces the sibling Text's content with what Language.GetEditorValue returns for that
 * content.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 设置文本自动语言转换
/// </summary>
public class UI_Language : MonoBehaviour {
    Text text;
    void Start()
    {
        if (!text)
        {
            text = GetComponent<Text>();
        }

        if (text)
        {
            text.text = Language.GetEditorValue(text.text);
        }
    }
}
