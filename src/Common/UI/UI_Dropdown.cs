/*
 * Adds E_OnSelectEnd to Dropdown and makes it fire even when the current index is assigned again.
 */
using UnityEngine.UI;

/// <summary>
/// 下拉框：选择结束时发出 E_OnSelectEnd
/// </summary>
public class UI_Dropdown : Dropdown
{
    public delegate void D_OnSelectEnd(int index);
    /// <summary>选择了一项</summary>
    public event D_OnSelectEnd E_OnSelectEnd;

    /// <summary>选择的项：设为当前的项时也发出 E_OnSelectEnd（如填好选项后选中第一项）</summary>
    public new int value
    {
        get { return base.value; }
        set
        {
            // The base setter only notifies on a change, so an equal value calls OnSelectEnd
            // directly. A different value goes through base, whose onValueChanged reaches
            // OnSelectEnd through the Awake listener. The hiding property only applies through a
            // UI_Dropdown-typed reference.
            if (value == base.value)
                OnSelectEnd(value);
            else
                base.value = value;
        }
    }

    void Awake()
    {
        onValueChanged.AddListener(OnSelectEnd);
    }

    void OnSelectEnd(int index)
    {
        if (E_OnSelectEnd != null)
        {
            E_OnSelectEnd(index);
        }
    }
}
