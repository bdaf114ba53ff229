/*
 * Popup for editing one variable value, returned as a string through Callback. Enums and bools use
 * a dropdown and other types use a text field. A function can be chosen instead and is returned as
 * "&" plus its JSON, and Vector2/Vector3 values can be picked by touching the scene. A static
 * reference to the enabled panel lets other code ask what type is being chosen. Every way of
 * finishing calls Callback and then destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// 变量值选择面板：常量（输入或选项）、函数（"&"+函数数据）、坐标（在场景中点击）
/// </summary>
public class UI_VarValueSelectPanel : MonoBehaviour
{
    public Text labelText;
    public InputField valueIF;
    public Dropdown optionDD;
    public Button functionButton;
    public Button okButton;
    public Button cancelButton;

    public delegate void D_Callback(string value);
    public D_Callback Callback;

    //当前打开的面板
    static UI_VarValueSelectPanel current;
    System.Type type;

    /// <summary>
    /// 当前正在选择的值的类型（没有打开时为null）
    /// </summary>
    public static System.Type GetCurrentSelectionType()
    {
        // Null when no panel is enabled.
        if (current == null)
        {
            return null;
        }
        return current.type;
    }

    public static UI_VarValueSelectPanel Create(System.Type type, string value, D_Callback Callback)
    {
        UI_VarValueSelectPanel vvsp = OBJ.CreateUI("UI/GameEditor/UI_VarValueSelectPanel", UI_GameEditor.CanHideTransfrom).GetComponent<UI_VarValueSelectPanel>();
        vvsp.Set(type, value);
        vvsp.Callback = Callback;
        return vvsp;
    }

    void Awake()
    {
        functionButton.onClick.AddListener(OnClickFunctionSelect);
        okButton.onClick.AddListener(OnClickYes);
        cancelButton.onClick.AddListener(Close);
    }
    void OnEnable()
    {
        // The most recently enabled panel becomes current; disabling clears it only if it is still
        // current.
        current = this;
        XTouch.E_TouchStart += OnTouchStart;
    }
    void OnDisable()
    {
        if (current == this)
        {
            current = null;
        }
        XTouch.E_TouchStart -= OnTouchStart;
    }

    public void Set(System.Type type, string value)
    {
        this.type = type;
        labelText.text = type.Name;
        valueIF.text = value;
        //枚举与布尔值用选项
        optionDD.gameObject.SetActive(type.IsEnum || type == typeof(bool));
        valueIF.gameObject.SetActive(!optionDD.gameObject.activeSelf);
        if (optionDD.gameObject.activeSelf)
        {
            optionDD.ClearOptions();
            foreach (string name in type.IsEnum ? System.Enum.GetNames(type) : new string[] { "True", "False" })
            {
                optionDD.options.Add(new Dropdown.OptionData() { text = name });
                // The option whose name equals the given value is preselected; otherwise the
                // dropdown keeps its previous index.
                if (name == value)
                {
                    optionDD.value = optionDD.options.Count - 1;
                }
            }
            optionDD.RefreshShownValue();
        }
        // Numeric types restrict what the field accepts; other types leave contentType as it was.
        if (type == typeof(int) || type == typeof(long))
        {
            valueIF.contentType = InputField.ContentType.IntegerNumber;
        }
        else if (type == typeof(float) || type == typeof(double))
        {
            valueIF.contentType = InputField.ContentType.DecimalNumber;
        }
    }

    //坐标类型：点击场景的位置
    void OnTouchStart(TouchInfo ti)
    {
        // Touch input is ignored unless the value is a Vector2 or Vector3.
        if (type != typeof(Vector2) && type != typeof(Vector3))
        {
            return;
        }
        Vector3 pos = Camera.main.ScreenToWorldPoint(ti.initTouchPos);
        // Invariant culture keeps '.' as the decimal mark whatever the system locale.
        string[] strs = { pos.x.ToString(CultureInfo.InvariantCulture), pos.y.ToString(CultureInfo.InvariantCulture), "0" };
        // Takes the first 2 or 3 parts, e.g. (1.5, 2) becomes "1.5,2" for Vector2 and "1.5,2,0"
        // for Vector3.
        Finish(string.Join(",", strs, 0, type == typeof(Vector2) ? 2 : 3));
    }

    public void OnClickFunctionSelect()
    {
        // Opens the function editor in returning-function mode for the same value type.
        UI_FunctionEditor.Create(OnSelectFunctionEnd, type).isReturnFunction = true;
    }
    void OnSelectFunctionEnd(FunctionData fd)
    {
        // The leading '&' marks the value as function data rather than a constant.
        Finish("&" + XJson.ToJson(fd, false));
    }

    public void OnClickYes()
    {
        if (optionDD.gameObject.activeSelf)
        {
            Finish(optionDD.options[optionDD.value].text);
        }
        else
        {
            Finish(valueIF.text);
        }
    }

    void Finish(string value)
    {
        if (Callback != null)
        {
            Callback(value);
        }
        // The panel is destroyed after the callback, so the callback runs while it still exists.
        Close();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
