using System;

/// <summary>
/// 触发器函数类信息（标记在提供触发器函数的类上）
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public class FunctionClassInfoAttribute : Attribute
{
    /// <summary>类名</summary>
    public string Name;
    /// <summary>排序</summary>
    public int Index;
    /// <summary>类中函数的默认类型 A动作 E事件 R返回值</summary>
    public string Type = "A";
}
