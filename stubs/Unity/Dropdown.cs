// Unity 替身 (stand-in): not the real engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>下拉框。点开时和 Unity 一样建一个 "Dropdown List" 子物体，每个选项一个 Toggle（"Item i: 文字"），选中的项成为 EventSystem 的当前物体；点某项即选中它并收起</summary>
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        List<OptionData> m_Options = new List<OptionData>();
        int m_Value;
        Text m_CaptionText;
        GameObject m_List;
        DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        /// <summary>显示当前选项的文字；没有时建一个 "Label" 子物体（Unity 的下拉框总带着它）</summary>
        public Text captionText
        {
            get
            {
                // Unity leaves captionText null until one is assigned and RefreshShownValue then
                // skips it; here any read, including the one in RefreshShownValue, adds a "Label"
                // child with a Text.
                if (m_CaptionText == null)
                {
                    var go = new GameObject("Label");
                    go.transform.SetParent(transform, false);
                    m_CaptionText = go.AddComponent<Text>();
                }
                return m_CaptionText;
            }
            set { m_CaptionText = value; }
        }

        public int value { get { return m_Value; } set { Set(value, true); } }

        void Set(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            captionText.text = data != null && data.text != null ? data.text : "";
        }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_List != null) return;
            m_List = new GameObject("Dropdown List");
            m_List.transform.SetParent(transform, false);
            GameObject selected = null;
            for (int i = 0; i < m_Options.Count; i++)
            {
                var item = new GameObject("Item " + i + ": " + m_Options[i].text);
                item.transform.SetParent(m_List.transform, false);
                var label = new GameObject("Item Label");
                label.transform.SetParent(item.transform, false);
                label.AddComponent<Text>().text = m_Options[i].text;
                Toggle t = item.AddComponent<Toggle>();
                t.isOn = i == m_Value;
                int index = i;
                t.onValueChanged.AddListener(on => OnSelectItem(t, index));
                if (i == m_Value) selected = item;
            }
            if (selected != null) EventSystem.current.SetSelectedGameObject(selected);
        }

        void OnSelectItem(Toggle toggle, int index)
        {
            if (!toggle.isOn) toggle.isOn = true;
            value = index;
            Hide();
        }

        public void Hide()
        {
            if (m_List == null) return;
            // The list is queued for the next destroy pass at once; Unity fades it out and
            // destroys it after a short delay.
            Destroy(m_List);
            m_List = null;
            Select();
        }
    }
}
