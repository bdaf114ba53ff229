/*
 * When isAuto is set, flips the RectTransform pivot so the panel grows left or upward if growing
 * right or down from its position would cross the screen edge; otherwise it restores the top-left
 * pivot.
 */
using UnityEngine;

/// <summary>
/// 自动设置朝向：界面超出屏幕右边或下边时改为向左或向上展开
/// </summary>
public class UI_AutoSetOrientation : MonoBehaviour
{
    /// <summary>
    /// 设置展开方向：isAuto 为 true 时按屏幕边界自动判断，否则恢复向右下展开
    /// </summary>
    public void Set(bool isAuto)
    {
        RectTransform rt = GetComponent<RectTransform>();
        if (rt == null)
        {
            return;
        }
        //默认从左上角向右下展开
        Vector2 pivot = new Vector2(0, 1);
        if (!isAuto)
        {
            rt.pivot = pivot;
            return;
        }
        Vector2 size = rt.rect.size;
        Vector2 pos = rt.position;
        // Compares the world position and rect size against Screen.width in pixels, so the test
        // only holds where world units equal screen pixels.
        if (pos.x + size.x > Screen.width)
        {
            pivot.x = 1;
        }
        if (pos.y - size.y < 0)
        {
            pivot.y = 0;
        }
        rt.pivot = pivot;
    }
}
