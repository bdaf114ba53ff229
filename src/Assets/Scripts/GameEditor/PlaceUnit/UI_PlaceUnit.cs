/*
 * Lets the editor switch between place and eraser; currentEditorType holds the selected label, and
 * the placement panel compares it with ERASER.
 */
using UnityEngine;

/// <summary>
/// 放置工具：放置或橡皮擦
/// </summary>
public class UI_PlaceUnit : MonoBehaviour
{
    public const string PLACE = "放置";
    public const string ERASER = "橡皮擦";

    public UI_SelectPanel sp;
    /// <summary>
    /// 当前的编辑类型
    /// </summary>
    public string currentEditorType = PLACE;

    void Start()
    {
        sp.Add(PLACE);
        sp.Add(ERASER);
        sp.E_OnSelect += OnSelect;
    }

    void OnSelect(UI_SelectFrame sf)
    {
        // Deselecting (null) keeps the last chosen type.
        if (sf != null)
        {
            currentEditorType = sf.value;
        }
    }
}
