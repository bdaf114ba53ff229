using UnityEngine.UI;

/// <summary>
/// 下拉框：选择结束时发出 E_OnSelectEnd
/// </summary>
public class UI_Dropdown : Dropdown
{
    public delegate void D_OnSelectEnd(int index);
    /// <summary>选择了一项</summary>
    public event D_OnSelectEnd E_OnSelectEnd;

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
