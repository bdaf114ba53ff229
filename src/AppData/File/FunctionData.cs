/*
 * Stores one trigger function call as the declaring type name, the member name, a kind letter and
 * an array of VarData arguments, so that it can be serialized and later found again through
 * reflection. Set builds the argument array from a FunctionInfo: instance members get a leading
 * "this" argument, the TriggerData parameter of an event method is skipped, and defaults from the
 * parameter list and from VarDataDefaultValueAttribute are filled in. GetFunctionInfo resolves the
 * cached FunctionInfo lazily through FunctionManager. Run then registers the trigger on an event,
 * reads a field, or invokes the method with the values produced by VarData.Get.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 函数数据：触发器中的一次函数调用（事件、条件、动作或者返回值函数）
/// 只保存类型名、函数名和参数，运行时通过FunctionManager用反射重新找到函数
/// </summary>
public class FunctionData
{
    /// <summary>
    /// 声明函数的类型名
    /// </summary>
    public string declaringType;
    /// <summary>
    /// 函数名
    /// </summary>
    public string name;
    /// <summary>
    /// 函数类型 E事件 C条件 A动作 R返回值
    /// </summary>
    public string type;
    /// <summary>
    /// 参数，实例函数的第一个参数是对象本身
    /// </summary>
    public VarData[] varDataArray = new VarData[0];

    //找到的函数信息
    private FunctionInfo fi;

    public FunctionData()
    {
    }
    public FunctionData(FunctionInfo fi)
    {
        Set(fi);
    }

    /// <summary>
    /// 设置函数，按函数的参数创建变量数据
    /// </summary>
    public void Set(FunctionInfo fi)
    {
        this.fi = fi;
        declaringType = fi.DeclaringType.ToString();
        name = fi.Name;
        List<VarData> list = new List<VarData>();
        if (fi.methodInfo != null)
        {
            if (!fi.methodInfo.IsStatic)
            {
                // The first argument of an instance method is its target object, so index 0 of
                // varDataArray holds "this" and Run reads that slot first.
                list.Add(CreateVarData("this", fi.DeclaringType));
            }
            // offset is 1 for instance methods and 0 for static ones, because
            // VarDataDefaultValueAttribute.Index counts only declared parameters. For example,
            // Index 0 on an instance method sets list[1].
            int offset = list.Count;
            ParameterInfo[] pis = fi.methodInfo.GetParameters();
            for (int i = 0; i < pis.Length; i++)
            {
                //事件函数的触发器参数在注册时传入
                if (IsEventMethod() && pis[i].ParameterType == typeof(TriggerData))
                    continue;
                VarData vd = CreateVarData(pis[i].Name, pis[i].ParameterType);
                // An optional C# parameter default becomes the initial value. Attribute defaults
                // are applied after this loop, so they override it.
                if (pis[i].HasDefaultValue)
                    vd.Set(pis[i].DefaultValue);
                list.Add(vd);
            }
            VarDataDefaultValueAttribute[] dvs = (VarDataDefaultValueAttribute[])fi.methodInfo.GetCustomAttributes(typeof(VarDataDefaultValueAttribute), false);
            for (int i = 0; i < dvs.Length; i++)
            {
                list[dvs[i].Index + offset].Set(dvs[i].Value);
            }
        }
        else if (fi.fieldInfo != null && !fi.fieldInfo.IsStatic)
        {
            // An instance field has one argument: the object whose field is read. Static fields,
            // and members with neither methodInfo nor fieldInfo, end with an empty argument array.
            list.Add(CreateVarData("this", fi.DeclaringType));
        }
        varDataArray = list.ToArray();
    }

    private VarData CreateVarData(string name, Type type)
    {
        VarData vd = new VarData();
        vd.name = name;
        vd.SetType(type);
        //操作符等枚举值使用它的默认值
        if (typeof(EnumValue).IsAssignableFrom(type))
            vd.Set(Activator.CreateInstance(type));
        return vd;
    }

    /// <summary>
    /// 获取函数信息，旧的函数名先转换成新的
    /// </summary>
    public FunctionInfo GetFunctionInfo()
    {
        // The result is cached in fi. Compatible rewrites declaringType and name in place, so the
        // stored fields themselves take the new names.
        if (fi == null)
        {
            FunctionManager.Compatible(ref declaringType, ref name);
            fi = FunctionManager.GetFunctionInfo(type, declaringType, name);
        }
        return fi;
    }

    public FunctionInfoAttribute GetFunctionInfoAttribute()
    {
        if (GetFunctionInfo() == null)
            return null;
        // The member's attributes, including inherited ones, are looked up on every call, and only
        // the first match is used.
        FunctionInfoAttribute[] attrs = (FunctionInfoAttribute[])fi.memberInfo.GetCustomAttributes(typeof(FunctionInfoAttribute), true);
        if (attrs.Length > 0)
            return attrs[0];
        return null;
    }

    //是否为注册事件的函数，如Unit.RegisteredUnitEvent(td, ue)
    private bool IsEventMethod()
    {
        // Type must be exactly "E" on the member's own attribute. A null Type, which is decided by
        // the class default, does not count as an event here.
        return GetFunctionInfoAttribute() != null && GetFunctionInfoAttribute().Type == "E";
    }

    /// <summary>
    /// 获取显示的文本：函数说明文字中的每个·换成对应参数的文本
    /// </summary>
    /// <param name="useColor">参数文本使用颜色</param>
    /// <param name="useHyperlink">参数文本使用超链接，链接值为参数下标</param>
    public string GetValueText(bool useColor, bool useHyperlink)
    {
        FunctionInfoAttribute fia = GetFunctionInfoAttribute();
        if (fia == null)
            return name;
        if (fia.Text == null)
            return fia.Name;
        // Example: Text "A·B·" splits into "A", "B" and "", giving A + text of argument 0 + B +
        // text of argument 1.
        string[] texts = fia.Text.Split('·');
        string str = texts[0];
        for (int i = 1; i < texts.Length; i++)
        {
            // A marker beyond the argument count gets an empty string instead of an index error.
            // For instance methods, argument 0 is "this", so the first marker shows the target
            // object.
            string value = i - 1 < varDataArray.Length ? varDataArray[i - 1].GetValueText() : string.Empty;
            if (useHyperlink)
                value = "<a href=" + (i - 1) + ">" + value + "</a>";
            // The hyperlink is wrapped first, so the color tag becomes the outermost markup.
            if (useColor)
                value = "<color=#00A0FF>" + value + "</color>";
            str += value + texts[i];
        }
        return str;
    }

    /// <summary>
    /// 运行函数：事件则把触发器注册到事件上，否则用参数的值调用函数并返回结果
    /// </summary>
    /// <param name="td">注册事件的触发器</param>
    public object Run(TriggerData td)
    {
        if (GetFunctionInfo() == null)
            return null;
        if (fi.eventInfo != null)
        {
            // An event only registers the trigger and returns. td must be non-null here, and the
            // parameterless FunctionDataArray.Run passes null.
            td.AddEventHandler(fi.eventInfo);
            return null;
        }
        int n = 0;
        object obj = null;
        if (fi.fieldInfo != null)
        {
            if (!fi.fieldInfo.IsStatic)
            {
                // When the target object is null, Run returns null instead of reading the field.
                // Get(true) replaces a null value with a default only for value types.
                obj = varDataArray[n++].Get(true);
                if (obj == null)
                    return null;
            }
            return fi.fieldInfo.GetValue(obj);
        }
        if (!fi.methodInfo.IsStatic)
        {
            obj = varDataArray[n++].Get(true);
            if (obj == null)
                return null;
        }
        ParameterInfo[] pis = fi.methodInfo.GetParameters();
        object[] args = new object[pis.Length];
        // n walks varDataArray in step with the parameters. An event method's TriggerData
        // parameter takes td and uses no argument slot, matching the slot Set skipped. VarData
        // parameters receive the VarData itself without evaluating it.
        for (int i = 0; i < pis.Length; i++)
        {
            if (IsEventMethod() && pis[i].ParameterType == typeof(TriggerData))
                args[i] = td;
            else if (pis[i].ParameterType == typeof(VarData))
                args[i] = varDataArray[n++];
            else
                args[i] = varDataArray[n++].Get(true);
        }
        return fi.methodInfo.Invoke(obj, args);
    }
}
