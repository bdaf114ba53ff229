// Unity 替身 (stand-in): not the real engine.
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft, MiddleCenter }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Overflow }
    public enum FontStyle { Bold }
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
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void SetNativeSize() { }
        public virtual void GraphicUpdateComplete() { }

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
    }

    /// <summary>文字：preferredWidth/Height 按字数和字号估算（中日韩等宽字按一个字号宽，其余半个）</summary>
    public class Text : MaskableGraphic
    {
        protected string m_Text = "";
        int m_FontSize = 14;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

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

        /// <summary>行数 × 字号；Wrap 时按 RectTransform 的宽度折行</summary>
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
                return lines * fontSize;
            }
        }

        string ShownText() { return Regex.Replace(text, "<[^>]*>", ""); }

        float LineWidth(string line)
        {
            float w = 0;
            foreach (char ch in line) w += ch >= 0x1100 ? fontSize : fontSize * 0.5f;
            return w;
        }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public override void SetNativeSize()
        {
            // The sprite's pixel size is used as is; Unity divides both sides by the Image's
            // pixels-per-unit ratio, so sizes differ whenever that ratio is not 1.
            if (sprite != null) SetSize(sprite.rect.width, sprite.rect.height);
        }
    }

    /// <summary>
    /// SetNativeSize does nothing here; Unity's RawImage resizes to its texture's size scaled by
    /// uvRect.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
    }
}
