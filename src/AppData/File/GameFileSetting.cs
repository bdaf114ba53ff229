/*
 * Defines the saved data for placed units, skills, sprites and star ratings, plus a list of
 * attribute overrides. Overrides are keyed by object type name, field name and field type.
 * PlaceUnitDataArray.Create copies each live PlaceUnit's transform and renderer state into its
 * PlaceUnitData. Several setters there store null when a value equals the unit's default.
 * PlaceUnitData, SkillAssociationData and StarData read shared registries through the GameData
 * singleton, Game and GameResourceManager. SkillDataArray builds entries from Skill subclasses
 * found by reflection. SpriteDataArray adds sprites from SpriteManager and image files read from
 * disk, and SpriteData can decode, re-encode and slice its image into a grid of sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ObjectAttributesDataArray
{
    /// <summary>
    /// Saved under the short JSON name "a". It starts as an empty array so that IsNullValue,
    /// Contains, Get and GetObjectAttributesData, which read Length without a null check, work on a
    /// fresh instance.
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "a")]
    public ObjectAttributesData[] oadArray = new ObjectAttributesData[0];//属性

    /// <summary>
    /// 实例化一个ObjectAttributesDataArray
    /// </summary>
    public ObjectAttributesDataArray()
    {

    }

    /// <summary>
    /// 实例化一个ObjectAttributesDataArray
    /// </summary>
    /// <param name="oadArray"></param>
    public ObjectAttributesDataArray(ObjectAttributesData[] oadArray)
    {
        // The reference is stored as given. Pass a non-null array, because several lookups below
        // read oadArray.Length without checking it first.
        this.oadArray = oadArray;
    }

    /// <summary>
    /// 添加属性
    /// </summary>
    /// <param name="type">属性类型</param>
    /// <param name="name">属性名称</param>
    /// <param name="value">属性值</param>
    public void Add(System.Type type, string name, object value)
    {
        // Type.GetField(string) finds only public fields, so a name that is not a public field of
        // the type makes Add do nothing.
        System.Reflection.FieldInfo fi = type.GetField(name);
        if (fi == null)
            return;

        // Marks whether oad is a new entry that still has to be appended. An entry returned by Get
        // is already in the array and is updated in place.
        bool isAdd = false;

        //获取数据
        ObjectAttributesData oad = Get(type, fi.FieldType, name);
        if (oad == null)
        {
            //创建
            oad = new ObjectAttributesData();
            isAdd = true;
        }

        // The short type name is stored, not the full name. SetObjectAttributes matches it against
        // obj.GetType().Name or against a field name of obj.
        oad.objectName = type.Name;//存储对象类型名称(用于获取记录类型)
        oad.vd.SetToNull();
        oad.vd.Set(name, fi.FieldType, value);//设置后动态属性值类型是用System.Object保存的，在获取后会得到真实类型

        //添加到数据数组
        if (isAdd)
        {
            // Tool.ArrayAddObject returns an array that is assigned back to oadArray. Only new
            // entries reach this step, so updating an existing entry never duplicates it.
            oadArray = Tool.ArrayAddObject(oadArray, oad);
        }
    }

    /// <summary>
    /// 是否为空 属性值
    /// </summary>
    /// <returns></returns>
    public bool IsNullValue()
    {
        //为空
        if (oadArray.Length <= 0)
            return true;

        // Only the length is tested, so an array whose entries hold null values still counts as
        // not empty.
        return false;
    }

    /// <summary>
    /// 轮询，存在返回
    /// </summary>
    /// <param name="oad"></param>
    /// <returns></returns>
    public bool Contains(ObjectAttributesData oad)
    {
        // An entry counts as present only when its object name, variable name, stored type and
        // value all compare equal with ==.
        for (int i = 0; i < oadArray.Length; i++)
        {
            //存在
            if (oadArray[i].objectName == oad.objectName
            && oadArray[i].vd.name == oad.vd.name
            && oadArray[i].vd.type == oad.vd.type
            && oadArray[i].vd.Value == oad.vd.Value)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 获取属性
    /// </summary>
    /// <param name="type"></param>
    /// <param name="varType"></param>
    /// <param name="varName"></param>
    /// <returns></returns>
    public ObjectAttributesData Get(System.Type type, System.Type varType, string varName)
    {
        // The object name is compared with type.ToString(), which gives the namespace-qualified
        // name. Add stores the short type.Name, so the two agree only for types outside a
        // namespace.
        for (int i = 0; i < oadArray.Length; i++)
        {
            //存在
            if (oadArray[i].objectName == type.ToString()
                && oadArray[i].vd.name == varName
                && oadArray[i].vd.GetType() == varType)
                return oadArray[i];
        }

        return null;
    }

    /// <summary>
    /// 合并数组
    /// </summary>
    /// <param name="oada">提供者</param>
    /// <param name="overlay">覆盖</param>
    public void MergeObjectAttributesDataArray(ObjectAttributesDataArray oada, bool overlay = false)
    {
        // The merge is skipped when either side or either array is null, and oadArray is then left
        // unchanged.
        if (oada == null || oadArray == null || oada.oadArray == null)
            return;

        //新数组
        List<ObjectAttributesData> newOada = new List<ObjectAttributesData>();

        // GetSameObjectAttributesDataIndex returns the index of an own entry with the same object,
        // variable name and type but a different value, or -1. For -1 the incoming entry is queued
        // as new.
        for (int i = 0; i < oada.oadArray.Length; i++)
        {
            //查找同类型数据（同种类型轮询）
            int index = GetSameObjectAttributesDataIndex(oada.oadArray[i]);//同类型不可以存在相同对象

            //索引小于0，添加到数组后面，等待合并
            if (index < 0)
                newOada.Add(oada.oadArray[i]);
            else
            {
                //覆盖
                if (overlay)
                {
                    // With overlay the own entry is replaced in its slot. Without it the own entry
                    // wins and the incoming one is dropped.
                    oadArray[index] = oada.oadArray[i];
                }
            }
        }

        //合成新数据数组
        //旧数组数据后排
        for (int i = 0; i < oadArray.Length; i++)
        {
            // New entries come first and own entries follow. Example: own [A, B] and incoming [C,
            // B2] where B2 differs from B, with overlay on: C is queued, B2 replaces B, and the
            // result is [C, A, B2].
            newOada.Add(oadArray[i]);
        }

        // oadArray is replaced by a new array, so references held to the old array no longer see
        // changes made after the merge.
        oadArray = newOada.ToArray();

        newOada.Clear();
        newOada = null;
    }

    /// <summary>
    /// 参数渲染属性
    /// </summary>
    public bool SetObjectAttributes(object obj)
    {
        // obj must not be null, since obj.GetType() is called for each entry.
        if (oadArray == null)
            return false;

        //是否修改了参数
        bool isModify = false;

        // Each entry goes either to obj itself, when objectName equals obj's short type name, or
        // to the value of a public instance field of obj whose name matches objectName ignoring
        // case. Example: an entry named "Foo" is applied to a Foo instance directly, or to field
        // foo of another object.
        for (int i = 0; i < oadArray.Length; i++)
        {
            //当前类型同类对象名
            if (obj.GetType().Name == oadArray[i].objectName)
            {
                ObjectAttributesEditor.SetObjectAttributes(obj, oadArray[i]);
                isModify = true;
            }
            else if (oadArray[i].objectName != null)
            {
                //通过程序集获取其他类名的类型
                System.Reflection.FieldInfo fi = obj.GetType().GetField(oadArray[i].objectName,
                    System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

                // Entries that match neither obj's type nor any of its fields are skipped without
                // any message.
                if (fi != null)//获取到类型
                {
                    ObjectAttributesEditor.SetObjectAttributes(fi.GetValue(obj), oadArray[i]);
                    isModify = true;
                }
            }
        }

        // True when at least one entry was applied, whether to obj or to one of its fields.
        if (isModify)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 获取相同的物体属性数据的索引
    /// </summary>
    /// <param name="oad"></param>
    /// <returns></returns>
    public int GetSameObjectAttributesDataIndex(ObjectAttributesData oad)
    {
        // No entry can match when oadArray is null, so -1 is returned.
        if (oadArray == null)
            return -1;

        Debug.Log("合并数据");
        // A key match whose value equals the incoming value is passed over and the scan goes on.
        // Only a differing value yields an index.
        for (int i = 0; i < oadArray.Length; i++)
        {
            //存在
            if (oadArray[i].objectName == oad.objectName
            && oadArray[i].vd.name == oad.vd.name
            && oadArray[i].vd.type == oad.vd.type)
            {
                Debug.Log(oadArray[i].vd.Value + "___" + oad.vd.Value);
                if (oadArray[i].vd.Value != oad.vd.Value)
                    return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 获取同类型属性数据
    /// </summary>
    /// <param name="oad"></param>
    /// <returns></returns>
    public ObjectAttributesData GetSameObjectAttributesData(ObjectAttributesData oad)
    {
        if (oadArray == null)
            return null;

        // Uses the same rule as GetSameObjectAttributesDataIndex but returns the entry itself and
        // writes no log.
        for (int i = 0; i < oadArray.Length; i++)
        {
            //存在
            if (oadArray[i].objectName == oad.objectName
            && oadArray[i].vd.name == oad.vd.name
            && oadArray[i].vd.type == oad.vd.type
            && oadArray[i].vd.Value != oad.vd.Value)
                return oadArray[i];
        }

        return null;
    }

    /// <summary>
    /// vd.type is compared with varType.ToString(), so the match is on the namespace-qualified type
    /// name, such as System.Single.
    /// </summary>
    public ObjectAttributesData GetObjectAttributesData(string objectName, string varName, System.Type varType)
    {
        for (int i = 0; i < oadArray.Length; i++)
        {
            //存在
            if (oadArray[i].objectName == objectName
            && oadArray[i].vd.name == varName
            && oadArray[i].vd.type == varType.ToString())
                return oadArray[i];
        }

        return null;
    }
}

/// <summary>
/// 对象数据
/// </summary>
public class ObjectData
{
    /// <summary>
    /// 对象名
    /// </summary>
    public string name;

    /// <summary>
    /// 对象分类
    /// </summary>
    public string classify;

    /// <summary>
    /// 索引，帮助识别导入数据和内部数据
    /// </summary>
    public int index = -1;

    /// <summary>
    /// ID
    /// </summary>
    public string id;

    /// <summary>
    /// 是否为内部数据
    /// </summary>
    private bool isInternalData;

    /// <summary>
    /// UseOADA
    /// </summary>
    private bool useOADA;

    /// <summary>
    /// 可编辑，用于是否显示面板
    /// </summary>
    private bool canEdit = true;

    /// <summary>
    /// 实力化ObjectData
    /// </summary>
    public ObjectData()
    {

    }

    /// <summary>
    /// 是否为内部数据
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool IsInternalData
    {
        // The property is JsonIgnore and its backing field is private, so this flag is not saved.
        // A loaded object starts with false until it is set again.
        get
        {
            return isInternalData;
        }
        set
        {
            isInternalData = value;
        }
    }

    /// <summary>
    /// 运用了属性关联
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool UseOADA
    {
        // Returns a cached flag. It changes only through the setter or through UpdateOADA.
        get
        {
            return useOADA;
        }
        set
        {
            useOADA = value;
        }
    }

    /// <summary>
    /// Recomputes the cached UseOADA flag by asking GameData's aada list whether it contains this
    /// object. Call it again after that list changes, or the flag goes stale.
    /// </summary>
    public void UpdateOADA()
    {
        if (GameData.GetInstance().aada.Contains(this))
            useOADA = true;
        else
            useOADA = false;
    }

    /// <summary>
    /// CanEdit
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool CanEdit
    {
        // Defaults to true and is JsonIgnore, so loaded objects are editable until set otherwise.
        get
        {
            return canEdit;
        }
        set
        {
            canEdit = value;
        }
    }
}

/// <summary>
/// 坐标数据,用于储存关卡布局
/// </summary>
public class GridVectorData
{
    /// <summary>
    /// x
    /// </summary>
    public int x;

    /// <summary>
    /// y
    /// </summary>
    public int y;

    /// <summary>
    /// z
    /// </summary>
    public int z;

    /// <summary>
    /// 实力化GridVectorData
    /// </summary>
    public GridVectorData()
    {

    }

    /// <summary>
    /// The casts truncate toward zero. Example: (2.7, -1.4, 0.9) becomes (2, -1, 0).
    /// </summary>
    public static GridVectorData Create(UnityEngine.Vector3 v)
    {
        GridVectorData gvd = new GridVectorData();
        gvd.x = (int)v.x;
        gvd.y = (int)v.y;
        gvd.z = (int)v.z;
        return gvd;
    }

    //返回坐标
    public UnityEngine.Vector2 ToVector2()
    {
        // Passes the grid cell (x, y) to Tool.GridPosToWorldPos and drops z.
        return Tool.GridPosToWorldPos(new Vector2(x, y));
    }

    /// <summary>
    /// Uses the same conversion as ToVector2 but passes z along.
    /// </summary>
    public UnityEngine.Vector3 ToVecotr3()
    {
        return Tool.GridPosToWorldPos(new Vector3(x, y, z));
    }
}

/// <summary>
/// 所有值为null的不受数据变量安全影响
/// </summary>
public class OriginData
{
    /// <summary>
    /// 坐标
    /// </summary>
    public VectorData originPos;

    /// <summary>
    /// ctor
    /// </summary>
    public OriginData()
    {

    }
}

/// <summary>
/// A route is an ID, a loop flag and an ordered node array. pndArray starts as null until it is
/// assigned.
/// </summary>
public class PathData
{
    /// <summary>
    /// ID
    /// </summary>
    public string ID;

    /// <summary>
    /// 循环
    /// </summary>
    public bool isLoop;

    /// <summary>
    /// 路径点数据
    /// </summary>
    public PathNodeData[] pndArray;

    /// <summary>
    /// 实例化PathData
    /// </summary>
    public PathData()
    {

    }
}
/// <summary>
/// Holds no fields, so an instance carries only its type and serialises to an empty object.
/// </summary>
public class PathDataArray
{
    /// <summary>
    /// 实例化
    /// </summary>
    public PathDataArray()
    {
    }
}
/// <summary>
/// A path node stores only its position as VectorData.
/// </summary>
public class PathNodeData
{
    /// <summary>
    /// 路径节点坐标
    /// </summary>
    public VectorData pos;

    /// <summary>
    /// 实例化PathNodeData
    /// </summary>
    public PathNodeData()
    {

    }
}

/// <summary>
/// 放置单位数据
/// </summary>
[System.Serializable]
public class PlaceUnitData
{

    #region 常用参数
    /// <summary>
    /// ID
    /// </summary>
    public string ID = string.Empty;

    /// <summary>
    /// 单位类型
    /// </summary>
    public string t = "Null";//Type
    #endregion

    /// <summary>
    /// 创造结束
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool isCreateEnd = false;

    /// <summary>
    /// 世界模式下可以编辑
    /// 它仅用于实例化关卡时的初始状态
    /// 如果启用(true)则可以在世界模式下进行编辑参数和删除单位
    /// 菜单在线模式下视此内容为擅自更改关卡行为
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "wmce")]
    public bool worldModeCanEdit;

    /// <summary>
    /// 不能移动
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cnm")]
    public bool cannotMove;

    /// <summary>
    /// 不能缩放
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cns")]
    public bool cannotScale;

    /// <summary>
    /// 不能旋转
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cnr")]
    public bool cannotRotate;

    /// <summary>
    /// 不能删除
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cnd")]
    public bool cannotDelete;

    /// <summary>
    /// 世界模式锁定
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "wml")]
    public bool worldModeLock;

    /// <summary>
    /// The position is saved under its field name "p". Code elsewhere uses the pos property.
    /// </summary>
    public VectorData p;

    /// <summary>
    /// 角度
    /// </summary>
    public VectorData r;

    /// <summary>
    /// flipX and flipY are copied from the unit's SpriteRenderer when PlaceUnitDataArray.Create
    /// takes its snapshot.
    /// </summary>
    public bool flipX;

    public bool flipY;

    /// <summary>
    /// The sorting layer name is saved under the short JSON name "l".
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "l")]
    public string layer;

    /// <summary>
    /// 宽高
    /// </summary>
    public VectorData wh;

    /// <summary>
    /// The SpriteDrawMode is saved with the unit alongside wh, the width and height.
    /// </summary>
    public SpriteDrawMode sdm;

    /// <summary>
    /// 技能（比如敌人带的技能）
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string[] skill;

    /// <summary>
    /// 关联属性数据数组
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public ObjectAttributesDataArray sa;

    /// <summary>
    /// 属性数据
    /// </summary>
    [HideInInspector]
    public ObjectAttributesDataArray oada;

    /// <summary>
    /// 指针变量
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "po")]
    public VarData pointer;

    /// <summary>
    /// 指针对象
    /// </summary>
    private System.Object pointerObj;

    /// <summary>
    /// Handlers receive the object passed to SetPointer. They are not raised when the pointer is
    /// cleared with null.
    /// </summary>
    public delegate void D_OnSetPointer(System.Object obj);
    public event D_OnSetPointer E_OnSetPointer;

    /// <summary>
    /// 缓存的UnitData
    /// </summary>
    private UnitData ud;

    /// <summary>
    /// Init
    /// </summary>
    public void Init()
    {
        // Only the creation flag is reset here. Saved fields keep their values.
        isCreateEnd = false;
    }

    /// <summary>
    /// 获取所在文件夹路径名
    /// </summary>
    /// <returns></returns>
    public string GetPath()
    {
        // UnitData is looked up by this unit's type. The folder name "Sprite" is returned when the
        // unit registry is missing or has no entry for the type.
        if (GameData.GetInstance().uda != null && GameData.GetInstance().uda.GetUnitData(type) != null)
            return GameData.GetInstance().uda.GetUnitData(type).path;

        return "Sprite";
    }

    /// <summary>
    /// 能否移动
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cm")]
    [Newtonsoft.Json.JsonIgnore]
    public bool canMove
    {
        // Each can* property inverts its cannot* field. The saved state is the cannot* field, and
        // the can* properties are JsonIgnore.
        get
        {
            return !cannotMove;
        }
        set
        {
            cannotMove = !value;
        }
    }

    /// <summary>
    /// 能否缩放
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cs")]
    [Newtonsoft.Json.JsonIgnore]
    public bool canScale
    {
        get
        {
            return !cannotScale;
        }
        set
        {
            cannotScale = !value;
        }
    }

    /// <summary>
    /// 能否旋转
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cr")]
    [Newtonsoft.Json.JsonIgnore]
    public bool canRotate
    {
        get
        {
            return !cannotRotate;
        }
        set
        {
            cannotRotate = !value;
        }
    }

    /// <summary>
    /// 能否删除
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute(PropertyName = "cd")]
    [Newtonsoft.Json.JsonIgnore]
    public bool canDelete
    {
        get
        {
            return !cannotDelete;
        }
        set
        {
            cannotDelete = !value;
        }
    }

    /// <summary>
    /// 单位类型
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string type
    {
        // Wraps field t, whose default "Null" stands for a unit with no type set.
        get
        {
            return t;
        }
        set
        {
            t = value;
        }
    }

    /// <summary>
    /// 坐标
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public VectorData pos
    {
        get
        {
            return p;
        }
        set
        {
            p = value;
        }
    }

    /// <summary>
    /// 角度
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public VectorData rotate
    {
        // A missing rotation is read as zero. The getter stores the zero vector in r as a side
        // effect.
        get
        {
            if (r == null)
                r = VectorData.Create(Vector3.zero);
            return r;
        }
        set
        {
            // A zero rotation is stored as null, so r holds a value only for rotated units. The
            // getter turns null back into zero.
            r = value;
            if (r.x == 0 && r.y == 0 && r.z == 0)
                r = null;
        }
    }

    /// <summary>
    /// 大小
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public VectorData size
    {
        get
        {
            // With no saved size, the unit type's default size from GetUnitData().GetSize() is
            // used, with z set to 0.
            if (wh == null)
                wh = VectorData.Create(new Vector3(GetUnitData().GetSize().x, GetUnitData().GetSize().y, 0));

            return wh;
        }
        set
        {
            wh = value;
            // A size equal to the unit's width and height with z 0 is stored as null. Example: for
            // a 64x32 unit, setting (64,32,0) clears wh and setting (64,48,0) keeps it. Both value
            // and GetUnitData() must be non-null here.
            if (wh.x == GetUnitData().width && wh.y == GetUnitData().height && wh.z == 0)
                wh = null;
        }
    }

    /// <summary>
    /// 获取世界单位大小
    /// （像素 -> 单位） （单位 -> 像素） （比例 = 像素 / 单位）
    /// [1像素 = 1 * 0.01单位，1单位 = 100像素]
    /// </summary>
    /// <returns></returns>
    public Vector2 GetWorldSize()
    {
        // Size is in pixels at 100 pixels per world unit. Example: 64x32 becomes 0.64x0.32.
        return size.ToVector2() * 0.01f;
    }

    /// <summary>
    /// 技能
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string[] Skill
    {
        get
        {
            // Without a per-unit override, the skill list of the unit type is returned.
            if (skill == null)
            {
                return GetUnitData().skill;
            }
            return skill;
        }
        set
        {
            //判断是否和原来一样，一样则设置空
            bool isTheSame = true;
            // Lists are compared by length and then by position, so order matters. Example: with
            // defaults [A,B], setting [A,B] stores null and setting [B,A] stores the override.
            // value must not be null.
            if (value.Length != GetUnitData().skill.Length)//长度不一样
            {
                isTheSame = false;
            }
            else
            {
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] != GetUnitData().skill[i])//单位不一样
                    {
                        isTheSame = false;
                        break;
                    }
                }
            }

            if (isTheSame)
            {
                skill = null;
            }
            else
            {
                skill = value;
            }
        }
    }

    /// <summary>
    /// 判断是否携带了技能
    /// </summary>
    /// <param name="skillType"></param>
    /// <returns></returns>
    public bool ContainsSkill(System.Type skillType)
    {
        // Returns false when the unit type cannot be found.
        if (GetUnitData() == null)
            return false;

        // Answers from the unit type's UnitData. The per-unit skill override is not consulted
        // here.
        return GetUnitData().ContainsSkill(skillType);
    }

    /// <summary>
    /// 属性数据
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public ObjectAttributesDataArray Oada
    {
        get
        {
            // Creates the list on first access, so callers of Oada get an empty list, never null.
            // The raw oada field can still be null.
            if (oada == null)
                oada = new ObjectAttributesDataArray();
            return oada;
        }
    }

    /// <summary>
    /// 保存执行（用序列化工具执行事件保存）
    /// </summary>
    public void OnSave()
    {

    }

    public void SetPointer(System.Object obj)
    {
        pointerObj = obj;

        // Passing null clears both the cached object and its saved form, and raises no event.
        if (obj == null)
        {
            pointer = null;
        }
        else
        {
            // An existing VarData is reused. Its type is set to obj's runtime type before the
            // value is stored.
            if (pointer == null)
            {
                pointer = new VarData();
            }
            pointer.SetType(obj.GetType());
            pointer.Set(obj);

            if (E_OnSetPointer != null)
                E_OnSetPointer(obj);
        }
    }

    public System.Object GetPointer()
    {
        //赋予指针
        if (pointerObj == null || pointerObj.ToString() == "null")//当指针为空时
        {
            if (pointer != null)
            {
                // The saved pointer is always read back as a PlaceUnit, whatever type SetPointer
                // recorded.
                pointerObj = pointer.Get(typeof(PlaceUnit));
            }
        }

        return pointerObj;
    }

    public bool PointerComparison(System.Object obj)
    {
        // Compares by reference with ==, after GetPointer has had the chance to restore the cached
        // object.
        if (GetPointer() == obj)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 属性关联数据属性
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public ObjectAttributesDataArray sadArray
    {
        get
        {
            // Lazily created like Oada, so this property never returns null even though sa is not
            // saved.
            if (sa == null)
            {
                sa = new ObjectAttributesDataArray();
            }
            return sa;
        }
    }

    /// <summary>
    /// 使用属性数组
    /// </summary>
    /// <returns></returns>
    public bool IsUseObjectAttributesDataArray()
    {
        // False when oada is null or holds no entries. This matches PlaceUnitDataArray.Create,
        // which nulls out empty lists.
        if (oada == null || oada.oadArray.Length <= 0)
            return false;
        else
            return true;
    }

    /// <summary>
    /// 获取自身的UnitData
    /// </summary>
    /// <returns></returns>
    public UnitData GetUnitData()
    {
        // The first successful lookup is cached. A later change to type keeps the old UnitData,
        // while a failed lookup is retried on the next call.
        if (ud == null)
        {
            ud = GameData.GetInstance().uda.GetUnitData(type);
        }

        return ud;
    }

    /// <summary>
    /// 获取技能数据
    /// </summary>
    /// <returns></returns>
    public SkillData[] GetAllSkill()
    {
        // Each skill id from Skill is resolved through GameData's skill registry. Unknown ids are
        // dropped, so the result can be shorter than Skill.
        List<SkillData> list = new List<SkillData>();
        for (int i = 0; i < Skill.Length; i++)
        {
            SkillData sd = GameData.GetInstance().sda.GetSkillData(Skill[i]);
            if (sd != null)
                list.Add(sd);
        }

        return list.ToArray();
    }
}


/// <summary>
/// 放置物体数据数组
/// </summary>
public class PlaceUnitDataArray
{
    public static PlaceUnitDataArray Create(Level level)
    {
        // PlaceUnitDataArray.Create writes into each unit's own PlaceUnitData. The returned array
        // holds those same objects, not copies.
        PlaceUnit[] ud = level.puList.ToArray();

        PlaceUnitDataArray pda = new PlaceUnitDataArray();
        pda.pudArray = new PlaceUnitData[ud.Length];
        for (int i = 0; i < pda.pudArray.Length; i++)
        {
            // Position is local, but rotation is taken from world eulerAngles.
            ud[i].pud.pos = VectorData.Create(ud[i].transform.localPosition);
            ud[i].pud.rotate = VectorData.Create(ud[i].transform.eulerAngles);
            // The size and rotate setters store null for default size and zero rotation, so only
            // values that differ from the defaults are kept.
            ud[i].pud.size = VectorData.Create(ud[i].pus.spriteSize);

            ud[i].pud.flipX = ud[i].pus.sr.flipX;
            ud[i].pud.flipY = ud[i].pus.sr.flipY;

            // An empty attribute list is dropped so it is not saved. The Oada property recreates
            // it when accessed.
            if (ud[i].pud.oada != null && ud[i].pud.oada.oadArray.Length <= 0)
                ud[i].pud.oada = null;

            ud[i].SetLevel(level);

            pda.pudArray[i] = ud[i].pud;
        }

        return pda;
    }

    /// <summary>
    /// 数据
    /// </summary>
    public PlaceUnitData[] pudArray;
}

/// <summary>
/// ResourceData.Save fills sdArray with the current list from SpriteManager.GetAllSpriteData.
/// </summary>
public class ResourceData
{
    /// <summary>
    /// 图片数据
    /// </summary>                  	
    public SpriteData[] sdArray;

    /// <summary>
    /// 实例化ResourceData
    /// </summary>
    public ResourceData()
    {
    }

    /// <summary>
    /// 保存
    /// </summary>
    public void Save()
    {
        // 保存图片数据
        sdArray = SpriteManager.GetAllSpriteData();
    }
}

/// <summary>
/// 属性关联技能数据
/// </summary>
public class SkillAssociationData
{
    /// <summary>
    /// ID
    /// </summary>
    public string id;

    /// <summary>
    /// 关联属性数组
    /// </summary>
    public ObjectAttributesDataArray oada;

    /// <summary>
    /// ObjectAttributesDataArray
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public ObjectAttributesDataArray Oada
    {
        get
        {
            // Lazily creates the attribute list, so Oada never returns null.
            if (oada == null)
                oada = new ObjectAttributesDataArray();
            return oada;
        }
    }

    /// <summary>
    /// SkillData
    /// </summary>
    private SkillData sd;

    /// <summary>
    /// 实例化SkillAssociation
    /// </summary>
    public SkillAssociationData()
    {

    }

    [Newtonsoft.Json.JsonIgnore]
    public SkillData SD
    {
        get
        {
            // The cached SkillData is refreshed when it is missing or its id no longer equals id.
            // Changing id therefore takes effect on the next read.
            if (sd == null || sd.id != id)
            {
                sd = GameData.GetInstance().sda.GetSkillData(id);
            }

            return sd;
        }
    }

    public static SkillAssociationData Create(SkillData sd)
    {
        // A null skill yields a null association, and no object is created.
        if (sd == null)
            return null;

        SkillAssociationData sad = new SkillAssociationData();

        sad.id = sd.id;
        // Caching sd here lets SD return it without a registry lookup while the ids agree.
        sad.sd = sd;

        return sad;
    }

    public static SkillAssociationData Create(string id)
    {
        // A null or empty id yields null. Otherwise SD looks the skill up on its first read.
        if (id == null || id == string.Empty)
            return null;

        SkillAssociationData sad = new SkillAssociationData();
        sad.id = id;

        return sad;
    }
}

public class SkillData : ObjectData
{
    /// <summary>
    /// Values are distinct powers of two, so they combine as flags. Example: PlayerUnit | Entity is
    /// 2 + 16 = 18. All is its own bit, 1, not the union of the others.
    /// </summary>
    [System.Flags]
    public enum TargetType
    {
        /// <summary>
        /// 全部
        /// </summary>
        [Info(Name = "全部")]
        All = 1,

        /// <summary>
        /// 玩家单位
        /// </summary>
        [Info(Name = "玩家单位")]
        PlayerUnit = 2,

        /// <summary>
        /// 非玩家单位
        /// </summary>
        [Info(Name = "非玩家单位")]
        NonPlayerUnit = 4,

        /// <summary>
        /// 边界墙
        /// </summary>
        [Info(Name = "边界墙")]
        BoundaryWall = 8,

        /// <summary>
        /// 实体
        /// </summary>
        [Info(Name = "实体")]
        Entity = 16,

        /// <summary>
        /// 触发器
        /// </summary>
        [Info(Name = "触发器")]
        Trigger = 32,
    }

    /// <summary>
    /// 类型
    /// </summary>
    public string type;

    /// <summary>
    /// 图标路径
    /// </summary>
    public string iconPath = string.Empty;

    /// <summary>
    /// 技能绑终对象类型
    /// </summary>
    public string affectTargetType;

    /// <summary>
    /// sia and ia are filled from the skill class's attributes by SkillDataArray.LoadInternalData
    /// and are not saved.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public SkillInfoAttribute sia;

    [Newtonsoft.Json.JsonIgnore]
    public InfoAttribute ia;

    /// <summary>
    /// 图片
    /// </summary>
    private Sprite sp;

    /// <summary>
    /// 上一个图片路径
    /// </summary>
    private string lastIconPath;

    /// <summary>
    /// 实例化SkillData
    /// </summary>
    public SkillData()
    {
        // Every new skill starts with this display name until a loader or the user renames it.
        name = "自定义技能";
    }

    public Sprite GetSprite()
    {
        // Example: when iconPath changes from one icon to another, the next call loads the new
        // sprite and records the path. Later calls reuse the cached sprite.
        if (iconPath != lastIconPath || sp == null)//路径改变或者为空都需要加载
        {
            sp = SpriteManager.GetSprite(iconPath, false);
            lastIconPath = iconPath;
        }

        return sp;
    }
}

/// <summary>
/// 技能数据数组
/// </summary>
public class SkillDataArray : DataArray
{

    /// <summary>
    /// 实例化
    /// </summary>
    public SkillDataArray()
    {
        // The element type and an empty array are set before any data is added.
        dataType = typeof(SkillData);
        da = new SkillData[0];
    }

    /// <summary>
    /// 所有技能数据
    /// </summary>
    private SkillData[] asdArray {
        get
        {
            return GetAllDataArray<SkillData>();
        }
    }

    /// <summary>
    /// 所有技能数据
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public SkillData[] sdArray {
        get
        {
            return GetDataArray<SkillData>();
        }
    }

    public override void LoadInternalData()
    {
        Debug.Log("加载内部技能数据");

        //加载内部技能数据
        System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
        // Every type in the executing assembly that is assignable to Skill becomes an entry. That
        // includes Skill itself, since IsAssignableFrom is true for the same type.
        var Types = asm.GetTypes();
        for (int i = 0; i < Types.Length; i++)
        {
            if (typeof(Skill).IsAssignableFrom(Types[i]))
            {
                SkillData sd = new SkillData();
                sd.id = Types[i].Name;

                InfoAttribute[] ia = (InfoAttribute[])Types[i].GetCustomAttributes(typeof(InfoAttribute), false);
                if (ia != null && ia.Length > 0)
                {
                    // Name precedence is the class name, then InfoAttribute's Name, then
                    // SkillInfoAttribute's Name if it is not null. Example: a class Dash with
                    // [Info(Name="Dash Attack")] and no SkillInfo name is shown as "Dash Attack".
                    sd.name = ia[0].Name;
                    sd.ia = ia[0];
                }
                else
                {
                    sd.name = Types[i].Name;
                }
                // id and type both hold the class name, so GetSkillData looks internal skills up
                // by class name.
                sd.type = Types[i].Name;
                SkillInfoAttribute[] sf = (SkillInfoAttribute[])Types[i].GetCustomAttributes(typeof(SkillInfoAttribute), false); ;
                if (sf != null && sf.Length > 0)
                {
                    if (sf[0].Name != null)
                    {
                        sd.name = sf[0].Name;
                    }
                    sd.affectTargetType = sf[0].AffectTargetType;

                    sd.sia = sf[0];
                }
                AddInternalData(sd, true, false);
            }
        }
    }

    /// <summary>
    /// 获取所有技能数据
    /// </summary>
    /// <returns></returns>
    public SkillData[] GetAllSkillData()
    {
        return asdArray;
    }


    /// <summary>
    /// 获取技能数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public SkillData GetSkillData(string id)
    {
        // Looks up by id through DataArray.GetData. The result can be null for an unknown id.
        return GetData<SkillData>(id);
    }
}

/// <summary>
/// 图片切割数据
/// </summary>
public class SliceSpriteData
{
    /// <summary>
    /// x偏移
    /// </summary>
    public int sliceOffsetX;

    /// <summary>
    /// y偏移
    /// </summary>
    public int sliceOffsetY;

    /// <summary>
    /// x间距
    /// </summary>
    public int slicePaddingX;

    /// <summary>
    /// y间距
    /// </summary>
    public int slicePaddingY;

    /// <summary>
    /// x数量
    /// </summary>
    public int sliceNumberX = 1;

    /// <summary>
    /// y数量
    /// </summary>
    public int sliceNumberY = 1;

    /// <summary>
    /// x宽
    /// </summary>
    public int sliceWidthX = -1;

    /// <summary>
    /// y宽
    /// </summary>
    public int sliceWidthY = -1;

    /// <summary>
    /// 实例化SliceSpriteData
    /// </summary>
    public SliceSpriteData()
    {

    }
}

/// <summary>
/// 图片数据可以用来序列化
/// </summary>
public class SpriteData : ObjectData
{
    /// <summary>
    /// 图片宽
    /// </summary>
    public int width;


    /// <summary>
    /// 图片高
    /// </summary>
    public int height;

    /// <summary>
    /// 图片数据
    /// </summary>
    public byte[] data;

    /// <summary>
    /// 过滤模式
    /// </summary>
    [Info(Name = "过滤模式")]
    public UnityEngine.FilterMode fm = UnityEngine.FilterMode.Bilinear;

    /// <summary>
    /// 切割数据
    /// </summary>
    public SliceSpriteData ssd;

    /// <summary>
    /// 最大切割数量
    /// </summary>
    private int maxSliceNumber = 500;

    /// <summary>
    /// 该类型物体
    /// </summary>
    private Sprite sprite;

    /// <summary>
    /// 切割出来的物体
    /// </summary>             
    private Sprite[] sprites;

    /// <summary>
    /// 实例化
    /// </summary>
    public SpriteData()
    {
        // Every new image starts with this display name until a loader renames it.
        name = "自定义图片";
    }


    /// <summary>
    /// 图片切割数据
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public SliceSpriteData Ssd
    {
        get
        {
            // Creates slice settings on first access. Because of this, reading or writing any
            // slice property below makes ssd non-null.
            if (ssd == null)
                ssd = new SliceSpriteData();

            return ssd;
        }
    }

    /// <summary>
    /// 水平数量
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int sliceNumberX {
        // All slice properties read and write through Ssd. Touching any of them creates ssd, which
        // lets IsArray get past its null check.
        get
        {
            return Ssd.sliceNumberX;
        }
        set
        {
            Ssd.sliceNumberX = value;
        }
    }

    /// <summary>
    /// 垂直数量
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int sliceNumberY {
        get
        {
            return Ssd.sliceNumberY;
        }
        set
        {
            Ssd.sliceNumberY = value;
        }
    }

    /// <summary>
    /// 水平裁切宽
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int sliceWidthX {
        get
        {
            return Ssd.sliceWidthX;
        }
        set
        {
            Ssd.sliceWidthX = value;
        }
    }

    /// <summary>
    /// 垂直裁切宽
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int sliceWidthY {
        get
        {
            return Ssd.sliceWidthY;
        }
        set
        {
            Ssd.sliceWidthY = value;
        }
    }

    /// <summary>
    /// 水平偏移开始裁切
    /// </summary>	
    [Newtonsoft.Json.JsonIgnore]
    public int sliceOffsetX {
        get
        {
            return Ssd.sliceOffsetX;
        }
        set
        {
            Ssd.sliceOffsetX = value;
        }
    }

    /// <summary>
    /// 垂直偏移开始裁切
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int sliceOffsetY {
        get
        {
            return Ssd.sliceOffsetY;
        }
        set
        {
            Ssd.sliceOffsetY = value;
        }
    }

    /// <summary>
    /// 水平间距
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int slicePaddingX {
        get
        {
            return Ssd.slicePaddingX;
        }
        set
        {
            Ssd.slicePaddingX = value;
        }
    }

    /// <summary>
    /// 垂直间距
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int slicePaddingY {
        get
        {
            return Ssd.slicePaddingY;
        }
        set
        {
            Ssd.slicePaddingY = value;
        }
    }

    public void SetSprite(Sprite sp)
    {
        // Only the cached sprite is replaced. data and the cut sprites array keep their values.
        sprite = sp;
    }

    /// <summary>
    /// 获取图片
    /// </summary>
    /// <returns></returns>
    public Sprite GetSprite()
    {
        // Priority order is the cached sprite, then a sprite decoded from data, then
        // SpriteManager's "Null" sprite. The result is cached in sprite.
        if (sprite == null)
        {
            if (data != null)
                sprite = DataToSprite();//根据数据获取图片
            else
                sprite = SpriteManager.GetSprite("Null", false);
        }

        //设置过滤模式
        if (sprite != null && sprite.texture && sprite.texture.filterMode != fm)
            sprite.texture.filterMode = fm;

        return sprite;
    }

    /// <summary>
    /// 获取物体
    /// </summary>
    /// <returns></returns>
    public Sprite[] GetSprites()
    {
        Debug.Log(sprites);
        // Slices are cut once and cached. Slice() cuts them again after the settings change.
        if (sprites == null)
            sprites = ToSprites();

        return sprites;
    }

    /// <summary>
    /// 是否为阵列图片
    /// </summary>
    /// <returns></returns>
    public bool IsArray()
    {
        // ssd is checked directly rather than through Ssd so that IsArray does not create slice
        // settings.
        if (ssd == null)
        {
            return false;
        }

        // Example: widths 16x16 with counts 1x1 give true. Widths -1 with counts 1x1 give false.
        if ((sliceWidthX > 0 && sliceWidthY > 0) || sliceNumberX > 1 || sliceNumberY > 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 数据转Sprite
    /// </summary>
    /// <returns></returns>
    public Sprite DataToSprite()
    {
        // LoadImage resizes the texture to the encoded image's size, so width and height only set
        // the starting size.
        Texture2D tex = new Texture2D(width, height);
        tex.LoadImage(data);
        Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
        sp.name = name;

        return sp;
    }

    /// <summary>
    /// 切割
    /// </summary>
    public void Slice()
    {
        sprites = ToSprites();
        // Listeners are told through EventManager after the cut sprites are rebuilt.
        EventManager.OnUpdateData(this);
    }

    /// <summary>
    /// 取消切割
    /// </summary>
    public void CancelSlice()
    {
        // Removing ssd makes IsArray false again. Listeners are notified through EventManager.
        ssd = null;
        EventManager.OnUpdateData(this);
    }

    /// <summary>
    /// 转化至多张图片
    /// </summary>
    public Sprite[] ToSprites()
    {
        Sprite sp = GetSprite();
        if (sp == null)
        {
            return null;
        }

        Texture2D texture = sp.texture;

        // An offset beyond the texture's edge is reset to 0. An offset equal to the width is kept.
        if (sliceOffsetX > texture.width)
        {
            sliceOffsetX = 0;
        }
        if (sliceOffsetY > texture.height)
        {
            sliceOffsetY = 0;
        }

        // Count mode derives cell size from the counts. Example: a texture 128 wide with offset 0,
        // 4 columns and padding 2 gives widthX = 128/4 - 2 = 30.
        if (sliceNumberX > 1 || sliceNumberY > 1)//用数量算单位大小
        {
            sliceWidthX = (texture.width - sliceOffsetX) / sliceNumberX - slicePaddingX;
            sliceWidthY = (texture.height - sliceOffsetY) / sliceNumberY - slicePaddingY;
        }
        else if (sliceWidthX > 0 && sliceWidthY > 0)
        {
            // Size mode derives counts from cell size plus padding. Example: 128 wide with offset
            // 0, widthX 30 and padding 2 gives 128/32 = 4 columns.
            sliceNumberX = (texture.width - sliceOffsetX) / (sliceWidthX + slicePaddingX);
            sliceNumberY = (texture.height - sliceOffsetY) / (sliceWidthY + slicePaddingY);
        }
        else
        {
            sliceNumberX = 1;
            sliceNumberY = 1;
        }

        // Counts are kept at 1 or more. Example: a cell plus padding wider than the remaining
        // texture gives 0 columns, which becomes 1.
        if (sliceNumberX <= 0)
            sliceNumberX = 1;
        if (sliceNumberY <= 0)
            sliceNumberY = 1;

        Sprite[] spList = null;
        // The result is capped at maxSliceNumber entries. Example: 30x20 = 600 cells gives an
        // array of 500.
        if (sliceNumberX * sliceNumberY > maxSliceNumber)
        {
            spList = new Sprite[maxSliceNumber];
        }
        else
        {
            spList = new Sprite[sliceNumberX * sliceNumberY];
        }

        int index = 0;
        for (int i = 0; i < sliceNumberY; i++)
        {
            for (int j = 0; j < sliceNumberX; j++)
            {
                // Cells are numbered row by row from the top. Filling stops once the index reaches
                // the cap, so the rows past the cap are not cut.
                index = i * sliceNumberX + j;
                if (index >= maxSliceNumber)
                    break;

                // The cell position is measured in pixels from the top-left corner, stepping by
                // cell size plus padding.
                Vector2 pos = new Vector2(sliceOffsetX + j * (sliceWidthX + slicePaddingX), sliceOffsetY + i * (sliceWidthY + slicePaddingY));
                // Each cell is clamped to at least 1 pixel and to no more than the space left to
                // the texture's right and bottom edges.
                Vector2 size = new Vector2(Mathf.Clamp(sliceWidthX, 1, texture.width - pos.x), Mathf.Clamp(sliceWidthY, 1, texture.height - pos.y));

                // Example: texture height 64, pos.y 0, size.y 16 gives rect y = 64 - 0 - 16 = 48,
                // the top strip.
                spList[index] = Sprite.Create(texture, new Rect(pos.x, texture.height - pos.y - size.y, size.x, size.y), Vector2.one * 0.5f);//图片的坐标是自左下角开始的
                // Each slice is named after the image plus its row-major index, for example
                // name_0, name_1.
                spList[index].name = name + "_" + index;
            }

            if (index >= maxSliceNumber)
                break;
        }

        return spList;
    }

    /// <summary>
    /// 保存图片
    /// </summary>
    /// <param name="sp"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SaveSprtie(Sprite sp, int width = 0, int height = 0, string name = null)
    {
        //判断图片是否为空
        if (sp == null)
        {
            // A null sprite clears both the encoded data and the cache, and returns without
            // raising the update event.
            Debug.Log("空");
            data = null;
            sprite = null;
            return;
        }

        // The cache is cleared so that the next GetSprite decodes the newly written data.
        sprite = null;
        // Zero or negative sizes fall back to the texture's own width and height.
        if (width <= 0)
            this.width = sp.texture.width;
        else
            this.width = width;

        if (height <= 0)
            this.height = sp.texture.height;
        else
            this.height = height;

        // Formats not on the alpha list are saved as JPG and the rest as PNG. Example: RGB24
        // becomes JPG, RGBA32 becomes PNG.
        if (!JudgeTransparentPic(sp.texture.format))//如果.jpg类型
        {
            Debug.Log("isJPG" + this.width);
            data = sp.texture.EncodeToJPG();
        }
        else
            data = sp.texture.EncodeToPNG();

        Debug.Log("SaveSprite");

        EventManager.OnUpdateData(this);
    }

    /// <summary>
    /// 判断图片是否透明
    /// </summary>
    /// <param name="format"></param>
    /// <returns></returns>
    private bool JudgeTransparentPic(TextureFormat format)
    {
        // Compares enum names as strings against a fixed list. Any format not listed here is
        // treated as opaque.
        string[] types = { TextureFormat.Alpha8.ToString(),
                            TextureFormat.ARGB32.ToString(),
                            TextureFormat.ARGB4444.ToString(),
                            TextureFormat.ATC_RGBA8.ToString(),
                            TextureFormat.PVRTC_RGBA2.ToString(),
                            TextureFormat.PVRTC_RGBA4.ToString(),
                            TextureFormat.RGBA32.ToString(),
                            TextureFormat.RGBA4444.ToString()};

        string name = format.ToString();
        for (int i = 0; i < types.Length; i++)
        {
            if (name == types[i])
                return true;
        }

        return false;
    }
}

/// <summary>
/// 图片数据列表
/// </summary>
public class SpriteDataArray : DataArray
{
    /// <summary>
    /// 实例化
    /// </summary>
    public SpriteDataArray()
    {
        // Sets the element type to SpriteData and starts with an empty array.
        SetType<SpriteData>();
        da = new SpriteData[0];
    }

    /// <summary>
    /// load internal data
    /// </summary>
    public override void LoadInternalData()
    {
        // Base loading runs first, then each sprite from SpriteManager is added with its name as
        // both name and id.
        base.LoadInternalData();

        Sprite[] spList = SpriteManager.GetAllSprite();
        for (int i = 0; i < spList.Length; i++)
        {
            SpriteData sd = new SpriteData();
            sd.classify = "内部图片";
            sd.SetSprite(spList[i]);

            sd.name = spList[i].name;
            sd.id = spList[i].name;
            AddInternalData(sd, true, false);
        }
    }

    /// <summary>
    /// 加载外部数据
    /// </summary>
    public override void LoadExternalData()
    {
        GameData gd = GameData.GetInstance();
        // External images are loaded only when the game info reports a file path. Otherwise base
        // loading handles it.
        if (gd.gid != null && gd.gid.GetFilePath() != null)
        {
            FileLoader fl = FileLoader.Create();
            // The completion callback is set before loads are queued. LoadEndDetection runs only
            // after every folder has been queued.
            fl.De_OnAllLoadEnd = OnLoadExternalDataEnd;
            string spritePath = gd.gid.GetSpriteFilePath(true);

            // Files in the sprite root get no classify. Each directory from
            // GameFile.GetAllDirectory uses its folder name as classify.
            LoadExternalData(fl, spritePath);

            System.IO.DirectoryInfo[] dirList = GameFile.GetAllDirectory(spritePath);
            for (int i = 0; i < dirList.Length; i++)
            {
                LoadExternalData(fl, dirList[i].FullName, dirList[i].Name);
            }

            //判断加载结束
            fl.LoadEndDetection();
        }
        else
        {
            base.LoadExternalData();
        }
    }

    /// <summary>
    /// 图片外部数据加载
    /// </summary>
    /// <param name="fl"></param>
    /// <param name="path"></param>
    /// <param name="classify"></param>
    private void LoadExternalData(FileLoader fl, string path, string classify = null)
    {
        // A null or empty path adds nothing.
        if (path == null || path == string.Empty)
            return;

        System.IO.FileInfo[] files = GameFile.GetAllFile(path, new string[] { "png", "jpg", "jpeg" });
        for (int ii = 0; ii < files.Length; ii++)
        {
            string name = System.IO.Path.GetFileNameWithoutExtension(files[ii].Name);

            SpriteData sd = new SpriteData();
            if (classify != null)
                sd.classify = classify;
            sd.name = name;//图片名
            // The "ES_" prefix keeps external ids apart from internal ones. Example: tree.png gets
            // id ES_tree, while an internal sprite named tree has id tree.
            sd.id = "ES_" + name;

            UnityEngine.Sprite sp = ResourceDataManager.GetInstance().Get<UnityEngine.Sprite>(files[ii]);

            // An already loaded sprite is used at once. Otherwise FileLoader calls SetSprite
            // later, and until then GetSprite on this entry falls back to the "Null" sprite.
            if (sp)
            {
                sd.SetSprite(sp);
            }
            else
            {
                fl.LoadSprite(files[ii], sd.SetSprite);
            }

            // The entry is added at once, before any file load it queued has finished.
            AddInternalData(sd, true, true);
        }
    }

    /// <summary>
    /// 获取图片数据
    /// </summary>	
    public SpriteData GetSpriteData(string id)
    {
        SpriteData sd = GetData<SpriteData>(id);
        return sd;
    }

    /// <summary>
    /// 获取所有图片数据
    /// </summary>
    /// <returns></returns>
    public SpriteData[] GetAllSpriteData()
    {
        return GetAllDataArray<SpriteData>();
    }

    /// <summary>
    /// 获取图片
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Sprite GetSprite(string id)
    {
        // An unknown id returns null rather than the "Null" placeholder sprite.
        SpriteData sd = GetSpriteData(id);
        if (sd != null)
            return sd.GetSprite();

        return null;
    }
}

/// <summary>
/// 星级数据
/// </summary>
public class StarData
{
    /// <summary>
    /// 时间（关卡数据的条件作用）
    /// </summary>
    public float time;

    /// <summary>
    /// 死亡
    /// </summary>
    public int death;

    /// <summary>
    /// 金币
    /// </summary>
    public int gold;

    /// <summary>
    /// 条件
    /// </summary>
    public FunctionDataArray condition;

    /// <summary>
    /// Each check is on by default. Turning a flag off skips that check in CheckingCondition.
    /// </summary>
    public bool useTime = true;

    public bool useDeath = true;

    public bool useGold = true;

    public bool useCondition = true;

    /// <summary>
    /// 实例化StarData
    /// </summary>
    public StarData()
    {
    }


    /// <summary>
    /// 检测条件
    /// </summary>
    /// <returns></returns>
    public bool CheckingCondition()
    {
        // Play time strictly greater than the limit fails the check. Example: a limit of 60 passes
        // at exactly 60 and fails at 60.5.
        if (useTime && Game.GetInstance().gameTime.GetTime() > time)
            return false;

        // The death check is skipped when no "Death" resource exists. Otherwise more deaths than
        // the limit fail it.
        if (useDeath && GameResourceManager.GetResourceData("Death") != null &&
            GameResourceManager.GetResourceData("Death").value > death)
            return false;

        // Gold is treated as an upper limit like deaths. Example: a limit of 10 with 12 collected
        // fails. The check is skipped without a "Gold" resource.
        if (useGold && GameResourceManager.GetResourceData("Gold") != null &&
            GameResourceManager.GetResourceData("Gold").value > gold)
            return false;

        // The condition list is checked last. A null list counts as met.
        if (useCondition && condition != null && !condition.CheckingCondition())
            return false;

        return true;
    }
}
