/*
 * A grid cell prefab with an icon, a label and a count, created under a GridLayoutGroup.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 格子：图标、文字与数量
/// </summary>
public class UI_GridBox : MonoBehaviour
{
    public Image image;
    public Text text;
    public Text countText;

    /// <summary>
    /// 在格子布局 grid 中创建一个格子
    /// </summary>
    public static UI_GridBox Create(GridLayoutGroup grid)
    {
        // Loads the prefab by path through OBJ.CreateUI. The result is null if that prefab has no
        // UI_GridBox component.
        return OBJ.CreateUI("UI/UI_GridBox", grid.transform).GetComponent<UI_GridBox>();
    }

    public void SetSprite(Sprite sp)
    {
        image.sprite = sp;
    }

    public void SetText(string text)
    {
        this.text.text = text;
    }

    /// <summary>
    /// 数量，小于等于0时不显示
    /// </summary>
    public void SetCount(int count)
    {
        // Zero or negative counts show an empty string instead of a number.
        countText.text = count > 0 ? count.ToString() : string.Empty;
    }
}
