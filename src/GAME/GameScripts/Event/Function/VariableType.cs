/*
 * Parallel arrays map each editable type name to its runtime type. GetType returns null for an
 * unknown name.
 */
using System;
using UnityEngine;

/// <summary>
/// 变量类型：设置变量函数的参数类型，决定变量的值用什么类型编辑
/// </summary>
public class VariableType : EnumValue
{
    private static readonly string[] names = { "整数", "实数", "字符串", "布尔", "二维向量", "单位" };
    private static readonly Type[] types = { typeof(int), typeof(float), typeof(string), typeof(bool), typeof(Vector2), typeof(Unit) };

    public VariableType()
    {
        // Shares the static names array as the choice list.
        valueArray = names;
        value = UI_FunctionEditor.DEFAULT_VARIABLE_TYPE;
    }

    /// <summary>
    /// 获取变量类型名对应的类型
    /// </summary>
    public static Type GetType(string name)
    {
        int index = Array.IndexOf(names, name);
        if (index < 0)
            return null;
        return types[index];
    }
}
