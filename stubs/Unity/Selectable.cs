// Unity 替身 (stand-in): not the real engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1, 1, 1, 1),
                    highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f, 1),
                };
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite disabledSprite;
    }

    /// <summary>可交互控件的基类。方向导航：在该方向上按 点积/距离² 取最高分的在用控件（Unity 的自动导航）</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        static readonly List<Selectable> s_Selectables = new List<Selectable>();

        bool m_Interactable = true;
        Graphic m_TargetGraphic;
        ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        /// <summary>
        /// Changing interactable or colors only stores the value, whereas Unity also tints the
        /// target graphic for the new state.
        /// </summary>
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public SpriteState spriteState { get; set; }
        /// <summary>同一物体上的图形（编辑器建控件时就这样设）；编辑器建的控件都带一个 Image，物体上一个图形都没有时补上它</summary>
        public Image image
        {
            get
            {
                // Unity's image returns the target graphic as an Image and never adds a component;
                // here an Image is added and kept as the target graphic when the object has no
                // graphic.
                Graphic g = m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>();
                if (g == null) g = m_TargetGraphic = gameObject.AddComponent<Image>();
                return g as Image;
            }
        }

        protected override void OnEnable() { s_Selectables.RemoveAll(s => s == null); s_Selectables.Add(this); }
        protected override void OnDisable() { s_Selectables.Remove(this); }

        public virtual bool IsInteractable() { return m_Interactable; }

        public virtual void Select()
        {
            // There is no check for a missing EventSystem or one that is already selecting,
            // whereas Unity returns early in both cases.
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public Selectable FindSelectableOnUp() { return FindSelectable(0, 1); }
        public Selectable FindSelectableOnDown() { return FindSelectable(0, -1); }
        public Selectable FindSelectableOnLeft() { return FindSelectable(-1, 0); }
        public Selectable FindSelectableOnRight() { return FindSelectable(1, 0); }

        Selectable FindSelectable(float dx, float dy)
        {
            Vector3 p = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (Selectable s in s_Selectables)
            {
                if (s == null || s == this || !s.IsInteractable()) continue;
                Vector3 q = s.transform.position;
                float vx = q.x - p.x, vy = q.y - p.y;
                float dot = dx * vx + dy * vy;
                if (dot <= 0) continue;
                float score = dot / (vx * vx + vy * vy);
                if (score > bestScore) { bestScore = score; best = s; }
            }
            return best;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable())
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float m_MaxValue = 1, m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get { return m_Value; } set { Set(value, true); } }

        void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, 0, maxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        float m_Value;
        ScrollEvent m_OnValueChanged = new ScrollEvent();
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }
}
