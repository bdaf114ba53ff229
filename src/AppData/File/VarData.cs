/*
 * Holds one argument or attribute value as a name, a type name string and a text Value, and
 * converts between that text and live objects. Set(object) and ToText turn a value into text:
 * references become IDs or names, vectors become comma lists, and a FunctionData becomes "&"
 * followed by its JSON. Get turns the text back, re-running a stored "&" function on every read. A
 * VarData whose type is VarData keeps another VarData as JSON in Value. Set() opens an editor
 * panel, and its OnSetEnd handlers write Value and then call the callbacks registered with
 * SetCallback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// 变量数据：函数的一个参数，或者一个对象属性的值
/// 值用文本保存：常量的文本，或者以"&"开头的返回值函数(FunctionData的Json)，运行时才转换成真正的值
/// </summary>
public class VarData
{
    /// <summary>
    /// 变量名(参数名)
    /// </summary>
    public string name;
    /// <summary>
    /// 变量类型 Type.ToString()
    /// </summary>
    public string type;
    /// <summary>
    /// 值的文本，为null表示空值
    /// </summary>
    public string Value;
    /// <summary>
    /// 只能设置为常量
    /// </summary>
    public bool isConst;

    //值编辑器设置结束后的回调
    private D_Callback callback;
    private D_Callback_VarData callback_VarData;

    /// <summary>
    /// A static cache from type name to Type, shared by all instances. A name that cannot be
    /// resolved is cached as null as well, so later lookups skip the assembly scan.
    /// </summary>
    private static Dictionary<string, Type> typeDic = new Dictionary<string, Type>();

    /// <summary>
    /// 获取变量类型
    /// </summary>
    public new Type GetType()
    {
        if (type == null)
            return null;
        Type t;
        if (!typeDic.TryGetValue(type, out t))
        {
            // Type.GetType with a name that is not assembly-qualified finds only types in the
            // calling assembly or mscorlib, so every loaded assembly is searched until one
            // matches.
            t = Type.GetType(type);
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (t != null)
                    break;
                t = assembly.GetType(type);
            }
            typeDic[type] = t;
        }
        return t;
    }

    public void SetType(Type t)
    {
        type = t.ToString();
    }

    /// <summary>
    /// 打开值编辑器：函数数组用函数数组编辑器，其他用变量值选择面板
    /// </summary>
    public void Set()
    {
        callback = null;
        callback_VarData = null;
        Type t = GetType();
        if (typeof(FunctionDataArray).IsAssignableFrom(t))
        {
            // Get(false) deserializes the stored JSON. When no value is stored, a fresh instance
            // of the exact array subclass is edited.
            FunctionDataArray fda = (FunctionDataArray)Get(false);
            if (fda == null)
                fda = (FunctionDataArray)Activator.CreateInstance(t);
            UI_FunctionArrayEditor.Create(OnSetEnd, fda).isCondition = t == typeof(ConditionDataArray);
        }
        else if (t == typeof(VarData))
        {
            //变量的值使用最近选择的变量类型
            string value = IsNullValue() || IsFunction() ? Value : XJson.ToObject<VarData>(Value).Value;
            UI_VarValueSelectPanel.Create(VariableType.GetType(UI_FunctionEditor.useVariableType), value, OnSetEnd);
        }
        else
        {
            UI_VarValueSelectPanel.Create(t, Value, OnSetEnd);
        }
    }

    /// <summary>
    /// 设置值，类型为空时使用值的类型
    /// </summary>
    public void Set(object value)
    {
        // The type is inferred only when none is set. An existing type is kept even if the value
        // has a different type.
        if (type == null && value != null)
            SetType(value.GetType());
        //VarData类型的参数保存一个任意类型的变量数据，如设置变量的值
        if (GetType() == typeof(VarData) && value != null && !(value is VarData) && !(value is FunctionData))
        {
            // Example: Set(5f) on a VarData-typed VarData creates an inner VarData with type
            // "System.Single" and Value "5", and the outer Value becomes that inner object's JSON.
            VarData vd = new VarData();
            vd.Set(value);
            value = vd;
        }
        Value = ToText(value);
    }

    public void Set(string name, Type type, object value)
    {
        this.name = name;
        SetType(type);
        Set(value);
    }

    public void SetToNull()
    {
        Value = null;
    }

    /// <summary>
    /// The callbacks are not copied.
    /// </summary>
    public void Copy(VarData vd)
    {
        name = vd.name;
        type = vd.type;
        Value = vd.Value;
        isConst = vd.isConst;
    }

    public bool IsNullValue()
    {
        return Value == null;
    }

    /// <summary>
    /// 值是否为返回值函数
    /// </summary>
    public bool IsFunction()
    {
        return Value != null && Value.StartsWith("&");
    }

    /// <summary>
    /// 获取值
    /// </summary>
    /// <param name="useDefault">空值时返回类型的默认值</param>
    public object Get(bool useDefault)
    {
        Type t = GetType();
        //放置单位在游戏中就是同一ID的单位
        if (t == typeof(PlaceUnit))
            t = typeof(Unit);
        // PlaceUnit is read as Unit, so Get(bool) returns the live unit with that ID, while
        // Get(typeof(PlaceUnit)) returns the placed unit from the levels.
        object value = Get(t);
        // A null value of a value type becomes its default, for example 0 for float. Reference
        // types stay null.
        if (value == null && useDefault && t != null && t.IsValueType)
            return Activator.CreateInstance(t);
        return value;
    }

    /// <summary>
    /// 按指定类型获取值
    /// </summary>
    public object Get(Type t)
    {
        if (Value == null)
            return null;
        if (IsFunction())
            return XJson.ToObject<FunctionData>(Value.Substring(1)).Run(null);
        if (t == null || t == typeof(string) || t == typeof(object))
            return Value;
        if (t == typeof(VarData))
            return XJson.ToObject<VarData>(Value).Get(false);
        if (typeof(EnumValue).IsAssignableFrom(t))
        {
            EnumValue ev = (EnumValue)Activator.CreateInstance(t);
            ev.value = Value;
            return ev;
        }
        if (t == typeof(VariableName))
        {
            VariableName vn = new VariableName();
            vn.value = Value;
            return vn;
        }
        if (typeof(Unit).IsAssignableFrom(t))
            return UnitManager.GetInstance().GetUnit(Value);
        if (t == typeof(PlaceUnit))
        {
            Level[] levels = LevelManager.GetAllLevel();
            for (int i = 0; i < levels.Length; i++)
                for (int j = 0; j < levels[i].puList.Count; j++)
                    if (levels[i].puList[j].pud.ID == Value)
                        return levels[i].puList[j];
            return null;
        }
        if (t == typeof(Level))
            return LevelManager.GetLevel(Value);
        if (t == typeof(TriggerData))
        {
            TriggerData[] tds = GameData.GetInstance().tda.tdArray;
            for (int i = 0; i < tds.Length; i++)
                if (tds[i].name == Value)
                    return tds[i];
            return null;
        }
        if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
        {
            // Example: "1.5,2" parses with the invariant culture to Vector2(1.5, 2). A Color needs
            // four parts and a Vector3 needs three.
            string[] strs = Value.Split(',');
            float[] f = new float[strs.Length];
            for (int i = 0; i < strs.Length; i++)
                f[i] = float.Parse(strs[i], CultureInfo.InvariantCulture);
            if (t == typeof(Vector2))
                return new Vector2(f[0], f[1]);
            if (t == typeof(Vector3))
                return new Vector3(f[0], f[1], f[2]);
            return new Color(f[0], f[1], f[2], f[3]);
        }
        // Enums are stored by member name, because ToText sends them through Convert.ToString.
        if (t.IsEnum)
            return Enum.Parse(t, Value);
        // Numbers and bools use the invariant culture, so "0.5" reads the same in every locale,
        // matching ToText.
        if (typeof(IConvertible).IsAssignableFrom(t))
            return Convert.ChangeType(Value, t, CultureInfo.InvariantCulture);
        // Any other type, including FunctionDataArray, is read as JSON.
        return JsonConvert.DeserializeObject(Value, t);
    }

    //值转换成保存的文本
    private static string ToText(object value)
    {
        if (value == null)
            return null;
        if (value is FunctionData)
            return "&" + XJson.ToJson(value, false);
        if (value is string)
            return (string)value;
        if (value is EnumValue)
            return ((EnumValue)value).value;
        if (value is VariableName)
            return ((VariableName)value).value;
        if (value is Unit)
            return ((Unit)value).ID;
        if (value is PlaceUnit)
            return ((PlaceUnit)value).pud.ID;
        if (value is Level)
            return ((Level)value).ld.id;
        if (value is TriggerData)
            return ((TriggerData)value).name;
        if (value is Vector2)
            return ToText(((Vector2)value).x, ((Vector2)value).y);
        if (value is Vector3)
            return ToText(((Vector3)value).x, ((Vector3)value).y, ((Vector3)value).z);
        if (value is Color)
            return ToText(((Color)value).r, ((Color)value).g, ((Color)value).b, ((Color)value).a);
        if (value is IConvertible)
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        // Types not matched above, including FunctionDataArray, are saved as JSON, which the last
        // step of Get reads back.
        return XJson.ToJson(value, false);
    }

    private static string ToText(params float[] f)
    {
        string[] strs = new string[f.Length];
        for (int i = 0; i < f.Length; i++)
            strs[i] = f[i].ToString(CultureInfo.InvariantCulture);
        return string.Join(",", strs);
    }

    /// <summary>
    /// 获取显示的值文本
    /// </summary>
    public string GetValueText()
    {
        if (Value == null)
            return "Null";
        if (IsFunction())
            return "(" + XJson.ToObject<FunctionData>(Value.Substring(1)).GetValueText(false, false) + ")";
        // A nested variable shows the inner value's text.
        if (GetType() == typeof(VarData))
            return XJson.ToObject<VarData>(Value).GetValueText();
        if (typeof(FunctionDataArray).IsAssignableFrom(GetType()))
            return ((FunctionDataArray)Get(false)).GetValueText();
        return Value;
    }

    /// <summary>
    /// 获取文本
    /// </summary>
    /// <param name="showName">是否带上变量名</param>
    public string GetText(bool showName)
    {
        if (showName)
            return name + " = " + GetValueText();
        return GetValueText();
    }

    /// <summary>
    /// 设置值编辑结束后的回调，在Set()之后设置
    /// </summary>
    public void SetCallback(D_Callback callback)
    {
        this.callback = callback;
    }
    public void SetCallback_VarData(D_Callback_VarData callback)
    {
        callback_VarData = callback;
    }

    //函数数组编辑结束
    private void OnSetEnd(FunctionDataArray fda)
    {
        // Set(object) stores the edited array as JSON.
        Set(fda);
        OnSetEnd();
    }
    //值选择面板结束，得到值的文本
    private void OnSetEnd(string value)
    {
        // For a VarData-typed value, the panel text is wrapped in a VarData of the most recently
        // chosen variable type. Null and "&" function text are stored unwrapped.
        if (GetType() == typeof(VarData) && value != null && !value.StartsWith("&"))
        {
            VarData vd = new VarData();
            vd.SetType(VariableType.GetType(UI_FunctionEditor.useVariableType));
            vd.Value = value;
            value = ToText(vd);
        }
        Value = value;
        OnSetEnd();
    }
    /// <summary>
    /// 值编辑结束
    /// </summary>
    private void OnSetEnd()
    {
        // The VarData callback runs before the plain callback.
        if (callback_VarData != null)
            callback_VarData(this);
        if (callback != null)
            callback();
    }

    public delegate void D_Callback();
    public delegate void D_Callback_VarData(VarData vd);
}
