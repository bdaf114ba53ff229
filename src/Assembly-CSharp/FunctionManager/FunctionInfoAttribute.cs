using System;

/// <summary>
/// 触发器函数信息（标记在提供给触发器编辑器的方法、事件、变量上）
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public class FunctionInfoAttribute : Attribute
{
    /// <summary>函数名</summary>
    public string Name;
    /// <summary>显示文本，·代表参数位置</summary>
    public string Text;
    /// <summary>类型 A动作 E事件 R返回值 为空时由类的默认类型决定</summary>
    public string Type;
    /// <summary>说明</summary>
    public string Explain;
}
