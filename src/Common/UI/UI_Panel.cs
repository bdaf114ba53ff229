/*
 * Places a full-screen image just behind a target UI so the dimmed layer covers everything beneath
 * the target. Each panel watches its target and destroys itself once the target is destroyed or
 * inactive. A static list of enabled panels lets other code count how many modal layers are open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 模态底板：放在界面下面铺满屏幕，挡住后面的界面；界面关闭时随之删除
/// </summary>
public class UI_Panel : MonoBehaviour
{
    public enum PanelMode
    {
        /// <summary>半透明黑色底板</summary>
        Common,
    }

    /// <summary>
    /// Filled by OnEnable and emptied by OnDisable. GetPanelCount also drops entries for destroyed
    /// panels.
    /// </summary>
    private static List<UI_Panel> panelList = new List<UI_Panel>();

    /// <summary>所属的界面</summary>
    public Transform target;

    /// <summary>
    /// 为界面 target 创建底板
    /// </summary>
    public static UI_Panel Create(Transform target, PanelMode mode)
    {
        GameObject go = new GameObject("UI_Panel", typeof(RectTransform), typeof(Image));
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(target.parent, false);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        // Inserting at the target's index pushes the target one place later, so the target draws
        // above the panel.
        rt.SetSiblingIndex(target.GetSiblingIndex());

        Image image = go.GetComponent<Image>();
        if (mode == PanelMode.Common)
        {
            // Modes other than Common keep the Image's default color.
            image.color = new Color(0, 0, 0, 0.5f);
        }

        UI_Panel p = go.AddComponent<UI_Panel>();
        p.target = target;
        return p;
    }

    /// <summary>
    /// 当前打开的底板数量
    /// </summary>
    public static int GetPanelCount()
    {
        panelList.RemoveAll(p => p == null);
        return panelList.Count;
    }

    void OnEnable()
    {
        panelList.Add(this);
    }

    void OnDisable()
    {
        panelList.Remove(this);
    }

    void LateUpdate()
    {
        //界面关闭或隐藏时删除
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            // Checked every LateUpdate, so the panel lasts at most one frame after its target
            // closes.
            Destroy(gameObject);
        }
    }
}
