// Unity 替身 (stand-in): not the real engine.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.UI
{
    /// <summary>UI 图形的基类：只保存数据，不绘制</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material material { get; set; }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        public virtual void SetNativeSize() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }

        /// <summary>没有渐变动画：直接设成目标透明度</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }

        /// <summary>把图形的 RectTransform 设成给定大小（SetNativeSize 用）</summary>
        protected void SetSize(float width, float height)
        {
            RectTransform rt = rectTransform;
            if (rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(width, height);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    /// <summary>文字：preferredWidth/Height 按字数和字号估算（中日韩等宽字按一个字号宽，其余半个）</summary>
    public class Text : MaskableGraphic
    {
        protected string m_Text = "";
        int m_FontSize = 14;
        float m_LineSpacing = 1;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }

        /// <summary>最长一行的宽度（不换行）</summary>
        public virtual float preferredWidth
        {
            get
            {
                float max = 0;
                foreach (string line in ShownText().Split('\n')) max = Mathf.Max(max, LineWidth(line));
                return max;
            }
        }

        /// <summary>行数 × 字号 × 行距；Wrap 时按 RectTransform 的宽度折行</summary>
        public virtual float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float width = rt != null && horizontalOverflow == HorizontalWrapMode.Wrap ? rt.rect.width : 0;
                int lines = 0;
                foreach (string line in ShownText().Split('\n'))
                {
                    float w = LineWidth(line);
                    lines += width > 0 && w > width ? Mathf.CeilToInt(w / width) : 1;
                }
                return lines * fontSize * lineSpacing;
            }
        }

        string ShownText() { return supportRichText ? Regex.Replace(text, "<[^>]*>", "") : text; }

        float LineWidth(string line)
        {
            float w = 0;
            foreach (char ch in line) w += ch >= 0x1100 ? fontSize : fontSize * 0.5f;
            return w;
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        float m_FillAmount = 1;

        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public bool preserveAspect { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        public override void SetNativeSize()
        {
            if (sprite != null) SetSize(sprite.rect.width, sprite.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);

        public override void SetNativeSize()
        {
            if (texture != null) SetSize(texture.width, texture.height);
        }
    }
}
