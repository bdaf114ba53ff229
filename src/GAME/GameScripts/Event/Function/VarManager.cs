/*
 * Stores trigger variables in three scopes: the static global varDataDic, the current trigger's
 * VarDataDic, and each unit's VarDataDic. An array element is a plain entry whose key is the name
 * followed by the index in brackets. Every getter that finds a key records the key, its dictionary
 * and the value in the shared vi. The varSO_ functions depend on this: they act only when the
 * value passed in is the very object the last getter returned, and then write the result back
 * through vi.Set. SaveVar and LoadVar copy int, float and string globals to and from GameData's
 * Gad.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[FunctionClassInfo(Name = "变量", Index = 1)]
public class VarManager
{
    /// <summary>
    /// Global scope; keys are variable names or array keys from GetVarArrayKey, and values are
    /// stored as boxed objects.
    /// </summary>
    public static Dictionary<string, object> varDataDic = new Dictionary<string, object>();

    public static string GetVarArrayKey(string name, int index)
    {
        // ("hp", 2) gives "hp[2]", so a plain variable literally named "hp[2]" shares its key with
        // element 2 of array "hp".
        return name + "[" + index.ToString() + "]";
    }

    [FunctionInfo(Name = "设置全局变量", Text = "设置·· = ·", Explain = "如果有同名变量，则会覆盖掉前面的。你可以在所有函数中使用")]
    public static void SetVariable(VariableType type, VariableName name, VarData value)
    {
        // New names are added and existing ones are overwritten, so the last call wins whatever
        // type the earlier value had.
        if (!varDataDic.ContainsKey(name.value))
        {
            varDataDic.Add(name.value, value.Get(false));
        }
        else
        {
            varDataDic[name.value] = value.Get(false);
        }
    }

    [FunctionInfo(Name = "设置全局变量(数组)", Text = "设置··下标· = ·", Explain = "如果有同名变量，则会覆盖掉前面的。你可以在所有函数中使用")]
    public static void SetVariable_Array(VariableType type, VariableName name, int index, VarData value)
    {
        // Each element is its own key with no length or bounds, so a negative index such as
        // "a[-1]" is just another key.
        string key = GetVarArrayKey(name.value, index);
        if (!varDataDic.ContainsKey(key))
        {
            varDataDic.Add(key, value.Get(false));
        }
        else
        {
            varDataDic[key] = value.Get(false);
        }
    }

    [FunctionInfo(Name = "从变量中获取", Text = "变量:·", Type = "R")]
    public static object GetVariableValue(string name)
    {
        if (varDataDic.ContainsKey(name))
        {
            // Records where the value came from so that a following varSO_ call can write a new
            // value back to the same key.
            vi.key = name;
            vi.dic = varDataDic;
            vi.value = varDataDic[name];
            return varDataDic[name];
        }
        return null;
    }

    [FunctionInfo(Name = "从变量中获取(数组)", Text = "变量:·下标·", Type = "R")]
    public static object GetVariableValue_Array(string name, int index)
    {
        string key = GetVarArrayKey(name, index);
        if (varDataDic.ContainsKey(key))
        {
            vi.key = key;
            vi.dic = varDataDic;
            vi.value = varDataDic[key];
            return varDataDic[key];
        }
        return null;
    }

    [FunctionInfo(Name = "变量是否存在", Text = "变量··存在的", Type = "R")]
    public static bool ContainsVariable(string name, ComparisonOperator2 co)
    {
        // The existence test is passed to co.Get, which turns it into the result.
        return co.Get(varDataDic.ContainsKey(name));
    }

    [FunctionInfo(Name = "变量是否存在(数组)", Text = "变量·下标··存在的", Type = "R")]
    public static bool ContainsVariable_Array(string name, int index, ComparisonOperator2 co)
    {
        return co.Get(varDataDic.ContainsKey(GetVarArrayKey(name, index)));
    }

    [FunctionInfo(Name = "设置局部变量", Text = "设置局部变量·· = ·", Explain = "如果有同名变量，则会覆盖掉前面的。你可以在当前触发器中使用")]
    public static void SetLocalVariable(VariableType type, VariableName name, VarData value)
    {
        TriggerData currentTrigger = TriggerData.GetCurrentTrigger();
        // Outside a running trigger, there is no local scope and the call does nothing.
        if (currentTrigger == null)
        {
            return;
        }
        if (!currentTrigger.VarDataDic.ContainsKey(name.value))
        {
            currentTrigger.VarDataDic.Add(name.value, value.Get(false));
        }
        else
        {
            currentTrigger.VarDataDic[name.value] = value.Get(false);
        }
    }

    [FunctionInfo(Name = "设置局部变量(数组)", Text = "设置局部变量··下标· = ·", Explain = "如果有同名变量，则会覆盖掉前面的。你可以在当前触发器中使用")]
    public static void SetLocalVariable_Array(VariableType type, VariableName name, int index, VarData value)
    {
        string key = GetVarArrayKey(name.value, index);
        TriggerData currentTrigger = TriggerData.GetCurrentTrigger();
        if (currentTrigger == null)
        {
            return;
        }
        if (!currentTrigger.VarDataDic.ContainsKey(key))
        {
            currentTrigger.VarDataDic.Add(key, value.Get(false));
        }
        else
        {
            currentTrigger.VarDataDic[key] = value.Get(false);
        }
    }

    [FunctionInfo(Name = "从局部变量中获取", Text = "局部变量:·", Type = "R")]
    public static object GetLocalVariableValue(string name)
    {
        TriggerData currentTrigger = TriggerData.GetCurrentTrigger();
        if (currentTrigger == null)
        {
            return null;
        }
        if (currentTrigger.VarDataDic.ContainsKey(name))
        {
            vi.key = name;
            vi.dic = currentTrigger.VarDataDic;
            vi.value = currentTrigger.VarDataDic[name];
            return currentTrigger.VarDataDic[name];
        }
        return null;
    }

    [FunctionInfo(Name = "从局部变量中获取(数组)", Text = "局部变量:·下标·", Type = "R")]
    public static object GetLocalVariableValue_Array(string name, int index)
    {
        TriggerData currentTrigger = TriggerData.GetCurrentTrigger();
        if (currentTrigger == null)
        {
            return null;
        }
        string key = GetVarArrayKey(name, index);
        if (currentTrigger.VarDataDic.ContainsKey(key))
        {
            vi.key = key;
            vi.dic = currentTrigger.VarDataDic;
            vi.value = currentTrigger.VarDataDic[key];
            return currentTrigger.VarDataDic[key];
        }
        return null;
    }

    [FunctionInfo(Name = "局部变量是否存在", Text = "局部变量··存在的", Type = "R")]
    public static bool ContainsLocalVariable(string name, ComparisonOperator2 co)
    {
        TriggerData currentTrigger = TriggerData.GetCurrentTrigger();
        // With no current trigger, the variable counts as not existing, and that false still goes
        // through co.Get.
        return co.Get(currentTrigger != null && currentTrigger.VarDataDic.ContainsKey(name));
    }

    [FunctionInfo(Name = "局部变量是否存在(数组)", Text = "局部变量·下标··存在的", Type = "R")]
    public static bool ContainsLocalVariable_Array(string name, int index, ComparisonOperator2 co)
    {
        TriggerData currentTrigger = TriggerData.GetCurrentTrigger();
        return co.Get(currentTrigger != null && currentTrigger.VarDataDic.ContainsKey(GetVarArrayKey(name, index)));
    }

    [FunctionInfo(Name = "设置单位变量", Text = "为·设置变量·· = ·", Explain = "在一个单位上设置变量，如果有同名变量，则会覆盖掉前面的。你可以在所有函数中使用")]
    public static void SetUnitVariable(Unit unit, VariableType type, VariableName name, VarData value)
    {
        // A null unit has no variable store, so nothing is written.
        if (unit == null)
        {
            return;
        }
        if (!unit.VarDataDic.ContainsKey(name.value))
        {
            unit.VarDataDic.Add(name.value, value.Get(false));
        }
        else
        {
            unit.VarDataDic[name.value] = value.Get(false);
        }
    }

    [FunctionInfo(Name = "设置单位变量(数组)", Text = "为·设置变量··下标· = ·", Explain = "在一个单位上设置变量，如果有同名变量，则会覆盖掉前面的。你可以在所有函数中使用")]
    public static void SetUnitVariable_Array(Unit unit, VariableType type, VariableName name, int index, VarData value)
    {
        if (unit == null)
        {
            return;
        }

        string key = GetVarArrayKey(name.value, index);
        if (!unit.VarDataDic.ContainsKey(key))
        {
            unit.VarDataDic.Add(key, value.Get(false));
        }
        else
        {
            unit.VarDataDic[key] = value.Get(false);
        }
    }

    [FunctionInfo(Name = "从单位变量中获取", Text = "单位·中变量:·", Type = "R")]
    public static object GetUnitVariableValue(Unit unit, string name)
    {
        if (unit == null)
        {
            return null;
        }
        if (unit.VarDataDic.ContainsKey(name))
        {
            vi.key = name;
            vi.dic = unit.VarDataDic;
            vi.value = unit.VarDataDic[name];
            return unit.VarDataDic[name];
        }
        return null;
    }

    [FunctionInfo(Name = "从单位变量中获取(数组)", Text = "单位·中变量:·下标·", Type = "R")]
    public static object GetUnitVariableValue_Array(Unit unit, string name, int index)
    {
        if (unit == null)
        {
            return null;
        }
        string key = GetVarArrayKey(name, index);
        if (unit.VarDataDic.ContainsKey(key))
        {
            vi.key = key;
            vi.dic = unit.VarDataDic;
            vi.value = unit.VarDataDic[key];
            return unit.VarDataDic[key];
        }
        return null;
    }

    [FunctionInfo(Name = "单位变量是否存在", Text = "单位·中变量··存在的", Type = "R")]
    public static bool ContainsUnitVariable(Unit unit, string name, ComparisonOperator2 co)
    {
        return co.Get(unit != null && unit.VarDataDic.ContainsKey(name));
    }

    [FunctionInfo(Name = "单位变量是否存在(数组)", Text = "单位·中变量·下标··存在的", Type = "R")]
    public static bool ContainsUnitVariable_Array(Unit unit, string name, int index, ComparisonOperator2 co)
    {
        // A null unit returns false directly without consulting co, whereas ContainsUnitVariable
        // passes false through co.Get.
        if (unit == null)
        {
            return false;
        }
        return co.Get(unit != null && unit.VarDataDic.ContainsKey(GetVarArrayKey(name, index)));
    }

    [FunctionInfo(Name = "变量自身运算 - [整数]", Text = "设置···", Explain = "注意：不要使用 [整数] 以外的变量类型", Type = "A")]
    public static void varSO_Int(object value, ArithmeticOperator ao, int v)
    {
        // != between two object values compares references. The value must therefore be the same
        // boxed int the last getter stored in vi: a separately computed 5 fails the test even when
        // vi.value is also 5.
        if (!(value is int) || value != vi.value)
        {
            return;
        }
        int i = (int)value;
        // ao.GetInter applies the chosen operator with v as the right-hand operand before the
        // result is handed to vi.Set.
        i = ao.GetInter(i, v);
        vi.Set(i);
    }

    [FunctionInfo(Name = "变量自身运算 - [实数]", Text = "设置···", Explain = "注意：不要使用 [实数] 以外的变量类型", Type = "A")]
    public static void varSO_Float(object value, ArithmeticOperator ao, float v)
    {
        if (!(value is float) || value != vi.value)
        {
            return;
        }
        float i = (float)value;
        i = ao.GetFloat(i, v);
        vi.Set(i);
    }

    [FunctionInfo(Name = "变量自身运算 - [二维向量]", Text = "设置···", Explain = "注意：不要使用 [二维向量] 以外的变量类型", Type = "A")]
    public static void varSO_Vector2(object value, ArithmeticOperator_Vector ao, Vector2 v)
    {
        if (!(value is Vector2) || value != vi.value)
        {
            return;
        }
        Vector2 i = (Vector2)value;
        i = ao.Get(i, v);
        vi.Set(i);
    }
    
    [FunctionInfo(Name = "变量自身运算2 - [二维向量]", Text = "设置···", Explain = "注意：不要使用 [二维向量] 以外的变量类型", Type = "A")]
    public static void varSO2_Vector2(object value, ArithmeticOperator_Vector2 ao, float v)
    {
        if (!(value is Vector2) || value != vi.value)
        {
            return;
        }
        Vector2 i = (Vector2)value;
        i = ao.Get(i, v);
        vi.Set(i);
    }

    [FunctionInfo(Name = "变量自身运算 - [字符串]", Text = "设置···", Explain = "注意：不要使用 [字符串] 以外的变量类型", Type = "A")]
    public static void varSO_Str(object value, AO_String ao, string v)
    {
        if (!(value is string) || value != vi.value)
        {
            return;
        }
        string str = (string)value;
        // With AO_String, "+" appends v to the stored text and "-" puts v in front of it.
        str = ao.Get(str, v);
        vi.Set(str);
    }

    [FunctionInfo(Name = "保存变量", Text = "保存变量·", Explain = "将变量保存到存档中\n注意：目前只支持 [整数]、[实数]、[字符串] 类型")]
    public static void SaveVar(string name)
    {
        // Reads only the global scope; local and unit variables with this name are not saved.
        object value = GetVariableValue(name);
        if (value is int ||
            value is float ||
            value is string)
        {
            GameData.GetInstance().Gad.AddVar(name, value);
        }
    }

    [FunctionInfo(Name = "加载变量", Text = "加载变量·")]
    public static void LoadVar(string name)
    {
        object value = GameData.GetInstance().Gad.GetVar(name);
        // A loaded value that is not an int, float or string, null included, is ignored, and any
        // existing global keeps its value.
        if (value is int ||
            value is float ||
            value is string)
        {
            if (!varDataDic.ContainsKey(name))
            {
                varDataDic.Add(name, value);
            }
            else
            {
                varDataDic[name] = value;
            }
        }
    }

    /// <summary>
    /// Shared by every scope. Each successful getter overwrites it, so a varSO_ call acts on
    /// whichever variable was read most recently.
    /// </summary>
    public static VariableInfo vi = new VariableInfo();
}
