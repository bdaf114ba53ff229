/*
 * Shows a modal text entry box and reports the result through per-box callbacks and static events.
 * Create instantiates the prefab, sets the label and content mode, selects the field and wraps it
 * in a panel. Start then hooks the edit events, so the initial text is not filtered. Numeric modes
 * are enforced by hand in OnInput rather than by the field's own content type. Confirm and cancel
 * both record the text and cancel flag in static fields, fire their event and end in Close, which
 * fires the end event and destroys the box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[FunctionClassInfo(Name = "文本输入框")]
public class UI_TextInputBox : MonoBehaviour {
    public delegate void D_Callback(string str);

    public Text labelText;
    public InputField inputField;
    public D_Callback Callback;
    public D_Callback InputEnd;

    public string labelPrefix = string.Empty;

    InputField.ContentType contentType;

    /// <summary>
    /// Kept static so event handlers and the R-type accessors below can still read the result after
    /// the box is destroyed.
    /// </summary>
    public static string lastInputText;
    public static bool lastInputIsCancel;

    [FunctionInfo(Name = "输入结束", Type = "E")]
    public static event Data.D_Void E_OnTextInputBoxInputEnd;
    [FunctionInfo(Name = "输入成功", Type = "E")]
    public static event Data.D_Void E_OnTextInputBoxInputSuccess;
    [FunctionInfo(Name = "输入取消", Type = "E")]
    public static event Data.D_Void E_OnTextInputBoxInputCancel;

    [FunctionInfo(Name = "最后输入的文本", Type = "R")]
    public static string LastInputText() {
        return lastInputText;
    }

    [FunctionInfo(Name = "最后输入是否取消", Type = "R")]
    public static bool LastInputIsCancel() {
        return lastInputIsCancel;
    }

    void Start() {
        inputField.onEndEdit.AddListener(OnInputEnd);
        inputField.onValueChanged.AddListener(OnInput);
    }

    [FunctionInfo(Name = "创建", Text = "创建一个文本输入框，标题为·内容为·输入方式为·")]
    public static UI_TextInputBox Create_T(string label = "文本输入框", string text = "请输入一段文本", InputField.ContentType ct = InputField.ContentType.Standard) {
        return Create(null, label, text, ct);
    }

    public static UI_TextInputBox Create(D_Callback callback, string labelPrefix = "", string text = "", InputField.ContentType ct = InputField.ContentType.Standard) {
        if (text == null) {
            text = string.Empty;
        }
        UI_TextInputBox ti = OBJ.CreateUI("UI/UI_TextInputBox").GetComponent<UI_TextInputBox>();
        ti.labelPrefix = labelPrefix;
        // labelPrefix has to be assigned before SetInputType, which builds the label from it.
        ti.SetInputType(ct);
        ti.inputField.text = text;
        ti.Callback = callback;

        EventSystem.current.SetSelectedGameObject(ti.inputField.gameObject);

        UI_Panel.Create(ti.transform, UI_Panel.PanelMode.Common);

        return ti;
    }

    /// <summary>
    /// Only Standard, IntegerNumber and DecimalNumber change the label or layout. Any other type is
    /// just stored, which leaves OnInput unfiltered.
    /// </summary>
    public void SetInputType(InputField.ContentType ct) {
        RectTransform crt = GetComponent<RectTransform>();
        if (ct == InputField.ContentType.Standard) {
            labelText.text = labelPrefix + " - [文本输入]";
            inputField.lineType = InputField.LineType.MultiLineSubmit;
        } else
        if (ct == InputField.ContentType.IntegerNumber) {
            labelText.text = labelPrefix + " - [整数输入]";
            crt.sizeDelta = new Vector2(crt.sizeDelta.x, 150);
        } else
        if (ct == InputField.ContentType.DecimalNumber) {
            labelText.text = labelPrefix + " - [小数输入]";
            crt.sizeDelta = new Vector2(crt.sizeDelta.x, 150);
        }

        contentType = ct;
    }

    /// <summary>
    /// Sets the static result before raising the success event so handlers can read it. The
    /// callback gets the raw text, not the InputCheck result.
    /// </summary>
    public void OnConfirm() {
        lastInputIsCancel = false;
        lastInputText = inputField.text;

        if (E_OnTextInputBoxInputSuccess != null) {
            E_OnTextInputBoxInputSuccess();
        }
        if (Callback != null) {
            Callback(inputField.text);
        }
        Close();
    }

    static List<char> numberTextList = new List<char>(new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' });
    /// <summary>
    /// Rebuilds the text keeping digits, a leading minus and, in decimal mode, one dot that follows
    /// a digit, then moves the caret back by the number of removed characters. Example: in integer
    /// mode, 1a2 with the caret at 3 becomes 12 with the caret at 2; in decimal mode, 1.2.3 becomes
    /// 1.23.
    /// </summary>
    void OnInput(string str) {
        bool isInputContent = contentType == InputField.ContentType.IntegerNumber || contentType == InputField.ContentType.DecimalNumber;
        if (isInputContent) {
            StringBuilder sb = new StringBuilder(string.Empty);
            char[] chs = str.ToCharArray();
            bool isHasDecimals = false;
            int caretPos = inputField.caretPosition;
            for (int i = 0; i < chs.Length; i++) {
                if (chs[i] == '-' && i == 0 ||
                    numberTextList.Contains(chs[i]) ||
                    contentType == InputField.ContentType.DecimalNumber && !isHasDecimals && chs[i] == '.' && i > 0 && numberTextList.Contains(chs[i - 1])) {

                    sb.Append(chs[i]);
                    if (chs[i] == '.') {
                        isHasDecimals = true;
                    }
                }
            }

            if (sb.Length <= 0) {
                inputField.text = string.Empty;
            } else {
                inputField.text = sb.ToString();
            }
            inputField.caretPosition = caretPos - (chs.Length - inputField.text.Length);
        }
    }

    /// <summary>
    /// Normalises numeric input by round-tripping it through int or float parsing. Anything
    /// unparsable, including empty text or a lone minus, becomes 0. Example: in decimal mode, 1.50
    /// gives 1.5. Standard text is returned unchanged.
    /// </summary>
    public string InputCheck(string str) {
        string r = str;
        if (contentType == InputField.ContentType.IntegerNumber) {
            try {
                r = int.Parse(str).ToString();
            } catch (Exception) {
                r = "0";
            }
        } else
        if (contentType == InputField.ContentType.DecimalNumber) {
            try {
                r = float.Parse(str).ToString();
            } catch (Exception) {
                r = "0";
            }
        }

        return r;
    }

    public void OnInputEnd(string str) {
        string r = InputCheck(str);
        if (InputEnd != null) {
            InputEnd(r);
        }
    }

    public void OnCancel() {
        lastInputIsCancel = true;
        lastInputText = inputField.text;

        if (E_OnTextInputBoxInputCancel != null) {
            E_OnTextInputBoxInputCancel();
        }
        Close();
    }

    /// <summary>
    /// Every exit path ends here, so the end event fires after the success or cancel event;
    /// handlers can check LastInputIsCancel to tell which one happened.
    /// </summary>
    public void Close() {
        if (E_OnTextInputBoxInputEnd != null) {
            E_OnTextInputBoxInputEnd();
        }
        Destroy(gameObject);
    }

    void Update() {
        if (XInput.IsPressEscKey()) {
            OnCancel();
        }
        if (XInput.IsPressConfirmKey()) {
            OnConfirm();
        }
    }
}
