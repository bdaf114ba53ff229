/*
 * Window frame that wires an optional close button to E_OnClose and can enlarge the RectTransform
 * to a minimum size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 窗口框：关闭按钮与窗口最小大小
/// </summary>
public class UI_Windows : MonoBehaviour
{
    /// <summary>关闭按钮</summary>
    public Button closeButton;
    /// <summary>窗口关闭</summary>
    public event Data.D_Void E_OnClose;

    void Awake()
    {
        if (closeButton != null)
        {
            closeButton.onClick.AddListener(Close);
        }
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public void Close()
    {
        // Only raises the event. Hiding or destroying the window is left to its subscribers.
        if (E_OnClose != null)
        {
            E_OnClose();
        }
    }

    /// <summary>
    /// 设置窗口最小大小，窗口小于它时放大到它
    /// </summary>
    public void SetWindowsMinSize(Vector2 size)
    {
        RectTransform rt = GetComponent<RectTransform>();
        if (rt != null)
        {
            // Grows each axis independently and never shrinks: sizeDelta (300,100) with minimum
            // (200,150) becomes (300,150).
            rt.sizeDelta = new Vector2(Mathf.Max(rt.sizeDelta.x, size.x), Mathf.Max(rt.sizeDelta.y, size.y));
        }
    }
}
