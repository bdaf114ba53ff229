/*
 * Remembers where a variable came from so a change can be written back to its table.
 */
using System.Collections.Generic;

/// <summary>
/// 最近获取的变量的信息：所在的变量表、键和值，变量自身运算后用它写回
/// </summary>
public class VariableInfo
{
    public Dictionary<string, object> dic;
    public string key;
    public object value;

    /// <summary>
    /// 设置变量的新值
    /// </summary>
    public void Set(object value)
    {
        this.value = value;
        // dic and key must be set before calling, or this write fails.
        dic[key] = value;
    }
}
