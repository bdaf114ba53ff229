/*
 * Records changed attributes per object, keyed by runtime type name plus id, in two dictionaries:
 * dic holds the game's own changes and is serialized, while internalDic holds entries registered
 * for internal data. GameData.LoadData calls SetObjectAttributes on every internal object; that
 * applies only the game's entry, but sets UseOADA when either dictionary has one.
 */
using System.Collections.Generic;

/// <summary>
/// 关联属性数据数组：按对象记录修改过的属性（例如修改内部单位、内部图片的属性）
/// </summary>
public class AssociatedAttributesDataArray
{
    /// <summary>
    /// 游戏的关联属性（保存到游戏文件）
    /// </summary>
    public Dictionary<string, ObjectAttributesDataArray> dic = new Dictionary<string, ObjectAttributesDataArray>();

    /// <summary>
    /// 内部数据自带的关联属性
    /// </summary>
    private Dictionary<string, ObjectAttributesDataArray> internalDic = new Dictionary<string, ObjectAttributesDataArray>();

    private string GetKey(ObjectData od)
    {
        // For example a UnitData with id "Player" gives "UnitData&Player", so objects of different
        // types that share an id do not collide.
        return od.GetType().Name + "&" + od.id;
    }

    /// <summary>
    /// 对象是否有关联属性
    /// </summary>
    public bool Contains(ObjectData od)
    {
        string key = GetKey(od);
        return dic.ContainsKey(key) || internalDic.ContainsKey(key);
    }

    /// <summary>
    /// 添加内部数据的关联属性
    /// </summary>
    public ObjectAttributesDataArray AddInternalObjectAttributeDataArray(ObjectData od)
    {
        string key = GetKey(od);
        if (!internalDic.ContainsKey(key))
        {
            internalDic.Add(key, new ObjectAttributesDataArray());
        }
        return internalDic[key];
    }

    /// <summary>
    /// 获取对象的关联属性
    /// </summary>
    /// <param name="autoCreate">没有时创建</param>
    public ObjectAttributesDataArray GetObjectAttributeDataArray(ObjectData od, bool autoCreate = false)
    {
        string key = GetKey(od);
        if (!dic.ContainsKey(key))
        {
            // Without autoCreate a missing entry yields null and dic is left unchanged.
            if (!autoCreate)
                return null;
            dic.Add(key, new ObjectAttributesDataArray());
        }
        return dic[key];
    }

    /// <summary>
    /// 把游戏的关联属性设置到对象上
    /// </summary>
    public void SetObjectAttributes(ObjectData od)
    {
        ObjectAttributesDataArray oada = GetObjectAttributeDataArray(od);
        if (oada != null)
        {
            // Entries in internalDic are not applied here; they only count toward Contains when
            // UseOADA is set.
            oada.SetObjectAttributes(od);
        }
        od.UseOADA = Contains(od);
    }
}
