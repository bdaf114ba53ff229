/*
 * Wraps one reflected trigger member, which is a method, an event or a field. Each constructor
 * sets only its own typed field, so the other two stay null. memberInfo is always set, so
 * DeclaringType and Name work for every kind.
 */
using System;
using System.Reflection;

/// <summary>
/// 触发器函数信息：一个带有[FunctionInfo]标记的方法、事件或者变量
/// </summary>
public class FunctionInfo
{
    public MethodInfo methodInfo;
    public EventInfo eventInfo;
    public FieldInfo fieldInfo;
    /// <summary>
    /// 方法、事件或者变量
    /// </summary>
    public MemberInfo memberInfo;

    public FunctionInfo(MethodInfo mi)
    {
        methodInfo = mi;
        memberInfo = mi;
    }
    public FunctionInfo(EventInfo ei)
    {
        eventInfo = ei;
        memberInfo = ei;
    }
    public FunctionInfo(FieldInfo fi)
    {
        fieldInfo = fi;
        memberInfo = fi;
    }

    /// <summary>
    /// 声明这个函数的类型
    /// </summary>
    public Type DeclaringType
    {
        get { return memberInfo.DeclaringType; }
    }
    /// <summary>
    /// 函数名
    /// </summary>
    public string Name
    {
        get { return memberInfo.Name; }
    }
}
