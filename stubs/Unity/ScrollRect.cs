// Unity 替身 (stand-in): not the real engine.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>滚动区域：只保存内容、视口和滚动位置，不做拖动和惯性</summary>
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 m_NormalizedPosition = new Vector2(0, 1);
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content;
        public RectTransform viewport;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                if (m_NormalizedPosition == value) return;
                m_NormalizedPosition = value;
                if (horizontalScrollbar != null) horizontalScrollbar.value = value.x;
                if (verticalScrollbar != null) verticalScrollbar.value = value.y;
                m_OnValueChanged.Invoke(value);
            }
        }
        public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }

        public void StopMovement() { velocity = Vector2.zero; }
    }
}
