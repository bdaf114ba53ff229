// Unity 替身 (stand-in): not the real engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>布局组只保存设置，不摆放子物体（没有布局求解）</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment = TextAnchor.UpperLeft;
    }

    /// <summary>
    /// Unity's grid also has spacing, padding and constraint settings; only two fields exist here.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public int constraintCount = 2;
    }

    public static class LayoutRebuilder
    {
        /// <summary>没有布局求解：什么也不做</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
