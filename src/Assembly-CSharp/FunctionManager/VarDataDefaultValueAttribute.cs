using System;

/// <summary>
/// 触发器函数参数的默认值，一个参数一个
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
public class VarDataDefaultValueAttribute : Attribute
{
    /// <summary>参数序号</summary>
    public int Index;
    /// <summary>默认值</summary>
    public object Value;
}
