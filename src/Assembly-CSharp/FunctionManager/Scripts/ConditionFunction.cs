/*
 * Condition and value functions that the trigger system lists under the "条件" group with type "R".
 * Each method passes its arguments unchanged to the ReturnFunctionManager method of the same name
 * and returns that result. Boolean, unit and key comparisons take ComparisonOperator2, while
 * integer, real and string comparisons take ComparisonOperator. Both arithmetic functions share
 * the ArithmeticOperator choice; one works on int values and the other on float values.
 */
using UnityEngine;

/// <summary>
/// 条件函数：使用比较和算术操作符(Operator.cs)的条件和运算，在条件与返回值函数列表中排在最前
/// 运算由ReturnFunctionManager完成
/// </summary>
[FunctionClassInfo(Name = "条件", Type = "R")]
public class ConditionFunction
{
    [FunctionInfo(Name = "布尔比较", Text = " 如果···")]
    public static bool BooleanComparison(bool value, ComparisonOperator2 co2, bool targetValue)
    {
        return ReturnFunctionManager.BooleanComparison(value, co2, targetValue);
    }

    [FunctionInfo(Name = "整数比较", Text = "如果···")]
    public static bool IntegerComparison(int number, ComparisonOperator comparisonOperator, int targetNumber)
    {
        return ReturnFunctionManager.IntegerComparison(number, comparisonOperator, targetNumber);
    }

    [FunctionInfo(Name = "实数比较", Text = " 如果···")]
    public static bool RealComparison(float number, ComparisonOperator comparisonOperator, float targetNumber)
    {
        return ReturnFunctionManager.RealComparison(number, comparisonOperator, targetNumber);
    }

    [FunctionInfo(Name = "字符串比较", Text = " 如果···")]
    public static bool StringComparison(string value, ComparisonOperator comparisonOperator, string targetValue)
    {
        return ReturnFunctionManager.StringComparison(value, comparisonOperator, targetValue);
    }

    [FunctionInfo(Name = "单位比较", Text = " 如果···")]
    public static bool UnitComparison(Unit unit, ComparisonOperator2 co2, Unit targetUnit)
    {
        return ReturnFunctionManager.UnitComparison(unit, co2, targetUnit);
    }

    [FunctionInfo(Name = "按键比较", Text = "如果···")]
    public static bool KeyComparison(KeyCode value, ComparisonOperator2 co2, KeyCode targetValue)
    {
        return ReturnFunctionManager.KeyComparison(value, co2, targetValue);
    }

    /// <summary>
    /// The Explain text tells users that % is the remainder operator.
    /// </summary>
    [FunctionInfo(Name = "算数运算(整数)", Text = "计算···", Explain = "%为取余符号(详细信息请看百度)")]
    public static int ArithmeticOperation_Integer(int value, ArithmeticOperator ao, int value2)
    {
        return ReturnFunctionManager.ArithmeticOperation_Integer(value, ao, value2);
    }

    [FunctionInfo(Name = "算数运算(实数)", Text = "计算···", Explain = "%为取余符号(详细信息请看百度)")]
    public static float ArithmeticOperation_Real(float value, ArithmeticOperator ao, float value2)
    {
        return ReturnFunctionManager.ArithmeticOperation_Real(value, ao, value2);
    }

    /// <summary>
    /// Reads the current loop integer of the For_A action in ActionFunction, as its Explain text
    /// links them.
    /// </summary>
    [FunctionInfo(Name = "循环整数A", Explain = "对应循环函数[循环整数A做动作]")]
    public static int GetIntegerA()
    {
        return ReturnFunctionManager.GetIntegerA();
    }
}
