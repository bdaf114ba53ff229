// Unity 替身 (stand-in): not the real engine.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>滚动区域：只保存内容和视口，不做拖动和惯性</summary>
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
    }
}
