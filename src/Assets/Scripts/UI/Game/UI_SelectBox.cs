/*
 * One clickable option inside a UI_SelectBoxPanel. A click records the box as lastClickSelectBox,
 * raises the static E_OnSelectBoxClick, then hands the box to its owning panel's OnSelect. The
 * FunctionInfo attributes tag members with display names, and each box can carry a text value and
 * an object value alongside its visible text.
 */
using UnityEngine;
using UnityEngine.UI;

[FunctionClassInfo(Name = "选择框")]
public class UI_SelectBox : MonoBehaviour {
    public Text text;
    public UI_Node node;

    Button button;
    UI_SelectBoxPanel sbp;

    [FunctionInfoAttribute(Name = "下标", Text = "·的下标")]
    public int index;

    [FunctionInfoAttribute(Name = "最后创建的选择框")]
    public static UI_SelectBox lastCreatedSelectBox;
    [FunctionInfoAttribute(Name = "最后点击的选择框")]
    public static UI_SelectBox lastClickSelectBox;

    

    [FunctionInfoAttribute(Name = "选择框比较", Text = "···", Type = "R")]
    public bool SelectBoxComparison(ComparisonOperator2 co, UI_SelectBox sb) {
        return co.Get(sb == this);
    }

    [FunctionInfoAttribute(Name = "当选择框被点击")]
    public static event Data.D_Void E_OnSelectBoxClick;

    void Awake() {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    void OnClick() {
        // The static field is updated before the event fires so that handlers can read which box
        // was clicked.
        lastClickSelectBox = this;

        if (E_OnSelectBoxClick != null) {
            E_OnSelectBoxClick();
        }

        if (sbp) {
            sbp.OnSelect(this);
        }
    }

    public static UI_SelectBox Create(Transform parent, UI_SelectBoxPanel sbp) {
        GameObject ui = OBJ.CreateUI("UI/Game/UI_SelectBox", parent);
        UI_SelectBox sb = ui.GetComponent<UI_SelectBox>();
        // The panel link must be set here; a box without one only raises the static event when
        // clicked.
        sb.sbp = sbp;

        lastCreatedSelectBox = sb;

        return sb;
    }

    string textValue;
    public void SetTextValue(string tv) {
        textValue = tv;
    }

    public string GetTextValue() {
        return textValue;
    }

    object value;
    public void SetValue(object obj) {
        value = obj;
    }

    public object GetValue() {
        return value;
    }

    [FunctionInfoAttribute(Name = "设置文本内容", Text = "设置·的文本内容为·")]
    public void SetText(string str) {
        text.text = str;
    }

    [FunctionInfoAttribute(Name = "文本内容", Text = "·的文本内容", Type = "R")]
    public string GetText() {
        return text.text;
    }

    public void SetButtonColor(Color c) {
        button.image.color = c;
    }

    public void SetTextColor(Color c) {
        text.color = c;
    }
}
