// Unity 替身 (stand-in): not the real engine.
using System;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>输入框：选中即获得焦点，失去焦点（或 DeactivateInputField）时发 onEndEdit</summary>
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType { Standard, IntegerNumber, DecimalNumber }
        public enum LineType { SingleLine, MultiLineSubmit }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = "";
        int m_CaretPosition;
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Text textComponent { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public bool isFocused { get; private set; }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public string text { get { return m_Text; } set { SetText(value, true); } }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        /// <summary>文字按单字的宽度估算（同 Text）</summary>
        public float preferredWidth { get { return textComponent != null ? textComponent.preferredWidth : 0; } }

        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            value = (value ?? "").Replace("\0", "");
            if (lineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (contentType == ContentType.IntegerNumber || contentType == ContentType.DecimalNumber)
            {
                var sb = new StringBuilder();
                foreach (char ch in value)
                    if (char.IsDigit(ch) || (ch == '-' && sb.Length == 0)
                        || (ch == '.' && contentType == ContentType.DecimalNumber && sb.ToString().IndexOf('.') < 0))
                        sb.Append(ch);
                value = sb.ToString();
            }
            m_Text = value;
            caretPosition = m_CaretPosition;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            if (textComponent != null) textComponent.text = m_Text;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            // Focus and caret move at once; Unity only marks the field to activate on its next
            // update, so isFocused stays false until then.
            isFocused = true;
            m_CaretPosition = m_Text.Length;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField();
        }
    }
}
