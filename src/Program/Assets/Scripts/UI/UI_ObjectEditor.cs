/*
 * Drives the data editor window. Start fills the type selector with the display names from
 * typeDic, and the value of each chosen type frame is passed to the object browser through
 * UpdateData. Clicks in the browser come back through OnSelectData. It hides the sprite and
 * animation editors, then hands a SpriteData or AnimationData to its own editor's Set.
 * GetTypeString reads the same table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 数据编辑器：按数据类型切换的数据浏览器
/// </summary>
public class UI_ObjectEditor : MonoBehaviour
{
    //数据类型与数据浏览器类型名
    static Dictionary<System.Type, string> typeDic = new Dictionary<System.Type, string>()
    {
        {typeof(UnitData),"单位"},
        {typeof(SkillData),"技能"},
        {typeof(ItemData),"物品"},
        {typeof(GameBackgroundData),"背景"},
        {typeof(SpriteData),"图片"},
        {typeof(AudioData),"声音"},
        {typeof(AnimationData),"动画"},
        {typeof(LevelData),"关卡"},
        {typeof(TriggerData),"触发器"},
    };

    /// <summary>
    /// 数据浏览器
    /// </summary>
    public UI_ObjectSelectPanel_New osp;
    /// <summary>
    /// 数据类型选择
    /// </summary>
    public UI_SelectPanel sp;
    /// <summary>
    /// 图片编辑器
    /// </summary>
    public UI_SpriteEditor se;
    /// <summary>
    /// 动画编辑器
    /// </summary>
    public UI_AnimationEditor ae;

    void Start()
    {
        foreach (var v in typeDic.Values)
        {
            sp.Add(v);
        }
        sp.E_OnSelect += OnSelectType;
        sp.Select(0);
        osp.De_Callback = OnSelectData;
        // Null matches neither type test, so both editors start hidden.
        OnSelectData(null);
    }

    //单击数据：图片和动画在各自的编辑器中编辑
    void OnSelectData(object value)
    {
        se.gameObject.SetActive(false);
        ae.gameObject.SetActive(false);
        if (value is SpriteData)
        {
            se.Set((SpriteData)value);
        }
        else if (value is AnimationData)
        {
            ae.Set((AnimationData)value);
        }
    }

    void OnSelectType(UI_SelectFrame sf)
    {
        if (sf != null)
        {
            osp.UpdateData(sf.value);
        }
    }

    /// <summary>
    /// 获取数据类型在数据浏览器中的类型名
    /// </summary>
    public static string GetTypeString(System.Type type)
    {
        string str;
        // The null check comes first because Dictionary.TryGetValue throws on a null key; a type
        // missing from the table also yields null.
        if (type != null && typeDic.TryGetValue(type, out str))
        {
            return str;
        }
        return null;
    }
}
