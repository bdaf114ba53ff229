/*
 * A resizable panel with a label and a text: Create loads the UI_Describe prefab through
 * OBJ.CreateUI and fills both texts, and the setters change font sizes or the panel's sizeDelta
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_Describe : MonoBehaviour
{
    public Text label;
    public Text text;

    // 设置文本
    public void SetText(string label , string text) {
        this.label.text = label;
        this.text.text = text;
    }
    
    // 设置大小
    public void SetSize(Vector2 size)
    {
        // Looks up the RectTransform on every call instead of caching it.
        GetComponent<RectTransform>().sizeDelta = size;
    }

    // 设置标签文本大小
    public void SetLabelFontSize(int size)
    {
        label.fontSize = size;
    }

    // 设置内容文本大小
    public void SetTextFontSize(int size)
    {
        text.fontSize = size;
    }

    public static UI_Describe Create(string label , string text)
    {
        var ui = OBJ.CreateUI("UI/UI_Describe").GetComponent<UI_Describe>();
        ui.SetText(label, text);
        return ui;
    }

}
