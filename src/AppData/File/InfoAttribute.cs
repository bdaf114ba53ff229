using System;

/// <summary>
/// 信息（枚举值、变量、类的显示名称与说明）
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public class InfoAttribute : Attribute
{
    /// <summary>名称</summary>
    public string Name;
    /// <summary>文本</summary>
    public string Text;
    /// <summary>说明</summary>
    public string Explain;
    /// <summary>设置时使用的类型</summary>
    public Type SetType;
    /// <summary>是否序列化显示</summary>
    public bool Serialized = true;
}
