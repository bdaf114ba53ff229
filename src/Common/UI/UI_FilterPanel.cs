/*
 * Creates a full-screen Image on top of the canvas and blends its color from startColor to
 * endColor over a given number of seconds, using unscaled time. When the blend completes, it runs
 * the callback and destroys itself. By default it fades from transparent to opaque black.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全屏颜色过渡（如转场变黑），结束时回调并删除
/// </summary>
public class UI_FilterPanel : MonoBehaviour
{
    private Image image;
    private Color startColor = new Color(0, 0, 0, 0);
    private Color endColor = new Color(0, 0, 0, 1);
    private float time;
    private float time_;
    private Data.D_Void callback;

    /// <summary>
    /// 创建一个 time 秒的颜色过渡，结束时运行 callback
    /// </summary>
    public static UI_FilterPanel Create(float time, Data.D_Void callback)
    {
        GameObject go = new GameObject("UI_FilterPanel", typeof(RectTransform), typeof(Image));
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.SetParent(OBJ.GetCanvas().transform, false);
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.offsetMin = Vector2.zero;
        rt.offsetMax = Vector2.zero;
        // Last sibling so the panel draws above every other canvas child.
        rt.SetAsLastSibling();

        UI_FilterPanel fp = go.AddComponent<UI_FilterPanel>();
        fp.image = go.GetComponent<Image>();
        fp.time = time;
        fp.callback = callback;
        fp.image.color = fp.startColor;
        return fp;
    }

    public void SetStartColor(Color c)
    {
        startColor = c;
        // Repaints at the current progress so a color change shows at once. A zero or negative
        // time counts as finished.
        image.color = Color.Lerp(startColor, endColor, time > 0 ? time_ / time : 1);
    }

    public void SetEndColor(Color c)
    {
        endColor = c;
        image.color = Color.Lerp(startColor, endColor, time > 0 ? time_ / time : 1);
    }

    void Update()
    {
        //游戏暂停时也要过渡
        time_ += Time.unscaledDeltaTime;
        // For example, time 2 after 0.5 seconds gives t 0.25. With time 0 or less, the first
        // Update completes the blend.
        float t = time > 0 ? Mathf.Clamp(time_ / time, 0, 1) : 1;
        image.color = Color.Lerp(startColor, endColor, t);
        if (t >= 1)
        {
            if (callback != null)
            {
                // The callback runs before Destroy, which only takes effect at the end of the
                // frame.
                callback();
            }
            Destroy(gameObject);
        }
    }
}
