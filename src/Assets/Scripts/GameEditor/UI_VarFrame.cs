/*
 * Shows one variable as a name and a value. Create builds the prefab under a parent and fills it.
 * A click starts VarData's value selection and registers OnSetValueEnd as the callback.
 * OnSetValueEnd refreshes the value text and raises E_OnSetValue with this frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 变量框：显示一个变量的名字和值，点击后打开值选择面板
/// </summary>
public class UI_VarFrame : MonoBehaviour
{
    public Text nameText;
    public Text valueText;
    public Button button;
    public VarData vd;

    public delegate void D_Callback(UI_VarFrame vf);
    /// <summary>
    /// 变量值修改后触发
    /// </summary>
    public event D_Callback E_OnSetValue;

    void Awake()
    {
        button.onClick.AddListener(OnClick);
    }

    public static UI_VarFrame Create(string name, VarData vd, Transform parent)
    {
        UI_VarFrame vf = OBJ.CreateUI("UI/GameEditor/UI_VarFrame", parent).GetComponent<UI_VarFrame>();
        vf.nameText.text = name;
        vf.Set(vd);
        return vf;
    }

    /// <summary>
    /// Only refreshes the shown text; unlike a value chosen through a click, it does not raise
    /// E_OnSetValue.
    /// </summary>
    public void Set(VarData vd)
    {
        this.vd = vd;
        valueText.text = vd.GetValueText();
    }

    /// <summary>
    /// 点击：选择变量的值
    /// </summary>
    public void OnClick()
    {
        vd.Set();
        vd.SetCallback(OnSetValueEnd);
    }

    /// <summary>
    /// Runs when VarData invokes the callback registered in OnClick, and reads the value again so
    /// the label matches the new choice.
    /// </summary>
    void OnSetValueEnd()
    {
        valueText.text = vd.GetValueText();
        if (E_OnSetValue != null)
        {
            E_OnSetValue(this);
        }
    }
}
