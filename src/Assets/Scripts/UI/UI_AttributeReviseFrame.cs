/*
 * Edits one public instance field of a placed unit's data through reflection. The dropdown lists
 * the field names, and the input shows the chosen field's value as text. When editing ends, the
 * text is converted to the field's type and written back. If conversion fails, a hint appears and
 * the input goes back to the stored value. The delete button only raises E_OnDelete, so removing
 * the frame is up to the subscriber.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

/// <summary>
/// 属性修改框：选择放置单位数据的一个属性并输入新的值
/// </summary>
public class UI_AttributeReviseFrame : MonoBehaviour
{
    public Dropdown attributeDD;
    public InputField valueIF;
    public Button deleteButton;

    public delegate void D_Callback(UI_AttributeReviseFrame arf);
    public event D_Callback E_OnDelete;

    object target;
    /// <summary>
    /// Indexes match the dropdown option indexes, so attributeDD.value selects the field directly.
    /// </summary>
    FieldInfo[] fiArray;

    void Awake()
    {
        attributeDD.onValueChanged.AddListener(OnSelectAttribute);
        valueIF.onEndEdit.AddListener(OnInputEnd);
        deleteButton.onClick.AddListener(OnClickDelete);
    }

    public static UI_AttributeReviseFrame Create(PlaceUnit pu, Transform parent)
    {
        UI_AttributeReviseFrame arf = OBJ.CreateUI("UI/GameEditor/UI_AttributeReviseFrame", parent).GetComponent<UI_AttributeReviseFrame>();
        arf.Set(pu.pud);
        return arf;
    }

    //可修改的属性：数据的公共字段
    void Set(object target)
    {
        this.target = target;
        fiArray = target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
        attributeDD.ClearOptions();
        for (int i = 0; i < fiArray.Length; i++)
        {
            attributeDD.options.Add(new Dropdown.OptionData() { text = fiArray[i].Name });
        }
        // Fills the input for the first field so it is not left empty after the options are
        // rebuilt.
        OnSelectAttribute(0);
    }

    void OnSelectAttribute(int index)
    {
        // Guards the case where the data has no public fields, where index 0 would be out of
        // range.
        if (index < fiArray.Length)
        {
            object value = fiArray[index].GetValue(target);
            valueIF.text = value == null ? string.Empty : value.ToString();
        }
    }

    void OnInputEnd(string str)
    {
        FieldInfo fi = fiArray[attributeDD.value];
        try
        {
            // Enum fields go through Enum.Parse, which also accepts numeric text. Other fields use
            // Convert.ChangeType. Example: an int field with "12" stores 12. "abc" throws, as does
            // any target type that does not implement IConvertible, and the catch below handles
            // both.
            fi.SetValue(target, fi.FieldType.IsEnum ? System.Enum.Parse(fi.FieldType, str) : System.Convert.ChangeType(str, fi.FieldType));
        }
        catch (System.Exception)
        {
            UI_Aikesi.Instance.AddTextContent("无法设置为：" + str, 2);
            // Puts the stored value back into the input so it does not show text that was
            // rejected.
            OnSelectAttribute(attributeDD.value);
        }
    }

    void OnClickDelete()
    {
        if (E_OnDelete != null)
        {
            E_OnDelete(this);
        }
    }
}
