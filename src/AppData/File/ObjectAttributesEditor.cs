/*
 * Copies one recorded attribute value onto an object's public field of the same name through
 * reflection. Null input, a missing value or an unmatched field name changes nothing.
 */
using UnityEngine;

/// <summary>
/// 物体属性编辑：把记录的属性值写回物体
/// </summary>
public static class ObjectAttributesEditor
{
    /// <summary>
    /// 将属性数据的值写入物体中同名的公共字段
    /// </summary>
    public static void SetObjectAttributes(object obj, ObjectAttributesData oad)
    {
        if (obj == null || oad == null || oad.vd == null)
        {
            return;
        }
        System.Reflection.FieldInfo fi = obj.GetType().GetField(oad.vd.name);
        if (fi != null)
        {
            fi.SetValue(obj, oad.vd.Get(false));
        }
    }
}
