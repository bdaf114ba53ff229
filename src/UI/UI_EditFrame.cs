/*
 * A labelled row that holds an input field, a toggle or a button beside its text, and can write
 * edits back into a public field by reflection. CreateButton, CreateInputField, CreateToggle and
 * the field-binding Create set the label first and then open a control; ValueEdit picks the
 * control from the field's type or current value. Awake routes the control events to handlers that
 * first run the matching delegate. The input and toggle handlers then store the value through
 * SaveValue. Every width change ends in UpdateSize, which lays the text, the control node and the
 * frame out from left to right.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_EditFrame : MonoBehaviour {

    public Text text;
    public InputField inputField;
    public Toggle toggle;
    public Button button;

    public RectTransform editNodeRt;
    RectTransform rt;
    RectTransform textRt;

    public delegate void D_ToggleCallback(bool be);
    public D_ToggleCallback De_ToggleCallback;
    public delegate void D_StringCallback(string str);
    public D_StringCallback De_StringCallback;
    public delegate void D_ButtonCallback();
    public D_ButtonCallback De_ButtonCallback;

    object editObject;
    string editName;
    /// <summary>
    /// Last value read from or entered for the bound field. A failed number parse leaves it
    /// unchanged, so SaveValue writes the previous value again.
    /// </summary>
    object editValue;

    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        textRt = text.GetComponent<RectTransform>();
        inputField.onEndEdit.AddListener(OnEndEdit);
        toggle.onValueChanged.AddListener(OnToggleValueChanged);
        button.onClick.AddListener(OnClick);
    }

    void OnEndEdit(string value)
    {
        if (De_StringCallback != null)
        {
            De_StringCallback(value);
        }

        // Converts by content type: "42" becomes int 42 for IntegerNumber, and "1.5" becomes float
        // 1.5 for DecimalNumber. Other content types keep the old value but still save it.
        if(inputField.contentType== InputField.ContentType.Standard)
        {
            editValue = value;
        }
        else if(inputField.contentType== InputField.ContentType.IntegerNumber)
        {
            int i;
            if (int.TryParse(value, out i)) editValue = i;
        }
        else if (inputField.contentType == InputField.ContentType.DecimalNumber)
        {
            float f;
            if (float.TryParse(value, out f)) editValue = f;
        }
        SaveValue();
    }

    void OnToggleValueChanged(bool be)
    {
        if (De_ToggleCallback != null)
        {
            De_ToggleCallback(be);
        }
        editValue = be;
        SaveValue();
    }

    void OnClick(){
        if (De_ButtonCallback != null)
        {
            De_ButtonCallback();
        }
    }
    void SaveValue()
    {
        if (editObject == null)
        {
            return;
        }

        // GetField with only a name finds public fields, not properties. A missing field or no
        // bound object makes this method do nothing.
        var field = editObject.GetType().GetField(editName);
        if (field != null)
        {
            field.SetValue(editObject, editValue);
        }
    }

    //设置偏移
    public void SetOffset(Vector2 v)
    {
        rt.anchoredPosition += v;
    }

    //设置文本
    public void SetTextContent(string content)
    {
        this.text.text = content;
        // Sizes the label to its preferred width, which drives the rest of the layout.
        SetTextWidth(this.text.preferredWidth);
    }
    //设置文本宽度
    public void SetTextWidth(float width)
    {
        textRt.sizeDelta=new Vector2(width,textRt.sizeDelta.y);
        UpdateSize();
    }
    //设置输入框宽度
    public void SetInputFieldWidth(float width)
    {
        editNodeRt.sizeDelta = new Vector2(width, editNodeRt.sizeDelta.y);
        UpdateSize();
    }
    //设置选择框大小
    public void SetToggleSize(float size)
    {
        // Only the width changes; the node keeps its current height.
        editNodeRt.sizeDelta = new Vector2(size, editNodeRt.sizeDelta.y);
        UpdateSize();
    }

    public void UpdateSize()
    {
        //布局管理按钮
        if (button.gameObject.activeSelf)
        {
            editNodeRt.anchoredPosition = new Vector2(0, editNodeRt.anchoredPosition.y);
            // 节点实际长度为 文本宽长度+20
            editNodeRt.sizeDelta = new Vector2(textRt.sizeDelta.x+20,editNodeRt.sizeDelta.y);
            textRt.anchoredPosition = new Vector2(10, 0);
            rt.sizeDelta = new Vector2(editNodeRt.sizeDelta.x + 10, rt.sizeDelta.y);
        }
        else
        {
            // Otherwise the control sits to the right of the text. For example, a text width of 80
            // with a 100-wide input places the node at x 80 and makes the frame 190 wide.
            editNodeRt.anchoredPosition = new Vector2(textRt.sizeDelta.x, editNodeRt.anchoredPosition.y);
            rt.sizeDelta = new Vector2(textRt.sizeDelta.x + editNodeRt.sizeDelta.x+10, rt.sizeDelta.y);
        }
    }

    // 开关输入框
    public void OpenInputField(InputField.ContentType it = InputField.ContentType.Standard,float width=100)
    {
        inputField.gameObject.SetActive(true);
        inputField.contentType = it;
        SetInputFieldWidth(width);
    }

    public void OpenToggle()
    {
        toggle.gameObject.SetActive(true);
        SetToggleSize(25);
    }

    public void OpenButton()
    {
        button.gameObject.SetActive(true);
        UpdateSize();
    }

    // 单位编辑
    public void ValueEdit(object editObject, string editName)
    {
        this.editObject = editObject;
        this.editName = editName;

        // editObject must not be null here, since GetType is called on it.
        var field = editObject.GetType().GetField(editName);

        if (field != null)
        {
            editValue = field.GetValue(editObject);
        }

        // Strings are matched by declared type because a null string fails every is test below.
        // The other cases go by the runtime value, and any other type opens no control.
        if (field != null && field.FieldType==typeof(string))
        {
            OpenInputField(InputField.ContentType.Standard, 100);
            if (editValue != null)
            {
                inputField.text = editValue.ToString();
            }
        }
        else if  (editValue is int)
        {
            OpenInputField(InputField.ContentType.IntegerNumber, 100);
            inputField.text = editValue.ToString();
        }
        else if (editValue is float || editValue is double)
        {
            OpenInputField(InputField.ContentType.DecimalNumber, 100);
            if (editValue is float)
            {
                // Shown with two decimals, e.g. 3.14159 as "3.14". The stored value changes only
                // after an edit ends.
                inputField.text = ((float)editValue).ToString("f2");
            }
            else if (editValue is double)
            {
                inputField.text = ((double)editValue).ToString("f2");
            }
        }
        else if (editValue is bool)
        {
            OpenToggle();
            toggle.isOn = (bool)editValue;
        }
    }

    public static UI_EditFrame CreateButton(Transform parent, string textContent, D_ButtonCallback callback)
    {
        var e_ui = Create(parent, textContent);
        e_ui.OpenButton();
        e_ui.De_ButtonCallback = callback;
        return e_ui;
    }

    public static UI_EditFrame CreateInputField(Transform parent, string textContent, D_StringCallback callback, InputField.ContentType ct=InputField.ContentType.Standard)
    {
        var e_ui = Create(parent , textContent);
        // Opens as Standard, then switches to the requested content type.
        e_ui.OpenInputField(InputField.ContentType.Standard, 100);
        e_ui.inputField.contentType = ct;
        e_ui.De_StringCallback = callback;
        return e_ui;
    }

    public static UI_EditFrame CreateToggle(Transform parent, string textContent, D_ToggleCallback callback)
    {
        var e_ui = Create(parent, textContent);
        e_ui.OpenToggle();
        e_ui.De_ToggleCallback = callback;
        return e_ui;
    }

    public static UI_EditFrame Create(Transform parent, string textContent, object editObject, string editName)
    {
        UI_EditFrame e_ui = Create(parent);
        // Sets the label before ValueEdit so the control is laid out against the final text width.
        e_ui.SetTextContent(textContent);
        e_ui.ValueEdit(editObject , editName);
        return e_ui;
    }

    public static UI_EditFrame Create(Transform parent, string textContent)
    {
        UI_EditFrame e_ui = Create(parent);
        e_ui.SetTextContent(textContent);
        return e_ui;
    }

    public static UI_EditFrame Create(Transform parent)
    {
        UI_EditFrame e_ui = OBJ.CreateUI("UI/UI_EditFrame",parent).GetComponent<UI_EditFrame>();
        // A frame created inside another frame anchors to that frame's right edge at mid-height,
        // so nested frames chain to the right.
        if (parent.GetComponent<UI_EditFrame>())   //是否在父项中
        {
            e_ui.rt.anchorMin = new Vector2(1, 0.5f);
            e_ui.rt.anchorMax = new Vector2(1,0.5f);
        }
        e_ui.rt.anchoredPosition = Vector2.zero;
        // Starts with a zero-size control node; the open methods give it a width later.
        e_ui.editNodeRt.sizeDelta = Vector2.zero;
        return e_ui;
    }
}
