/*
 * Operator choices for trigger parameters. Each class fills the EnumValue fields, with valueArray
 * holding its allowed symbols and value holding the first one as the default. Each Get method
 * applies the currently chosen symbol to its operands, and an unrecognised symbol returns the
 * first operand unchanged.
 */
using UnityEngine;

/// <summary>
/// 比较操作符 
/// 主要进行一个值的比较
/// </summary>
public class ComparisonOperator : EnumValue
{
    public ComparisonOperator()
    {
        valueArray = new string[] { "==", "!=", ">", ">=", "<", "<=" };
        value = "==";
    }
}

/// <summary>
/// 用于布尔类型的 比较 类型
/// </summary>
public class ComparisonOperator2 : EnumValue
{
    public ComparisonOperator2()
    {
        valueArray = new string[] {"==", "!="};
        value = "==";
    }
    public bool Get(bool be)
    {
        // Passes or negates a boolean: "==" with true gives true, and "!=" with true gives false.
        if (value == "==")
        {
            return be;
        }
        else if (value == "!=")
        {
            return !be;
        }
        return be;
    }
}

/// <summary>
/// 算术操作符
/// 用于某数值委托中，某两个数值之间的运算 + - * % 等
/// </summary>
public class ArithmeticOperator : EnumValue
{
    public ArithmeticOperator()
    {
        valueArray = new string[] { "+", "-", "*", "/", "%" };
        value = "+";
    }
    /// <summary>
    /// Integer arithmetic truncates toward zero: 7 / 2 gives 3 and -7 % 2 gives -1. A v2 of 0
    /// throws DivideByZeroException for "/" and "%".
    /// </summary>
    public int GetInter(int v, int v2)
    {
        if (value == "+")
        {
            return v + v2;
        }
        else if (value == "-")
        {
            return v - v2;
        }
        else if (value == "*")
        {
            return v * v2;
        }
        else if (value == "/")
        {
            return v / v2;
        }
        else if (value == "%")
        {
            return v % v2;
        }
        return v;
    }
    /// <summary>
    /// Float division by zero follows IEEE rules, giving infinity or NaN instead of throwing.
    /// </summary>
    public float GetFloat(float v, float v2)
    {
        if (value == "+")
        {
            return v + v2;
        }
        else if (value == "-")
        {
            return v - v2;
        }
        else if (value == "*")
        {
            return v * v2;
        }
        else if (value == "/")
        {
            return v / v2;
        }
        else if (value == "%")
        {
            return v % v2;
        }
        return v;
    }
} 

/// <summary>
/// Arithmetic operator_ vector.
/// Vector+ Vector Vector- Vector
/// </summary>
public class ArithmeticOperator_Vector : EnumValue
{
    public ArithmeticOperator_Vector()
    {
        valueArray = new string[] { "+", "-" };
        value = "+";
    }
    public Vector2 Get(Vector2 v, Vector2 v2)
    {
        if (value == "+")
        {
            return v + v2;
        }
        else if (value == "-")
        {
            return v - v2;
        }
        return v;
    }
}

/// <summary>
/// 二维向量算术运算符 
/// *，/
/// </summary>
public class ArithmeticOperator_Vector2 : EnumValue
{
    public ArithmeticOperator_Vector2()
    {
        valueArray = new string[] { "*", "/" };
        value = "*";
    }
    /// <summary>
    /// Scales both components: (4, 2) with "/" and 2 gives (2, 1).
    /// </summary>
    public Vector2 Get(Vector2 v, float v2)
    {
        if (value == "*")
        {
            return v * v2;
        }
        else if (value == "/")
        {
            return v / v2;
        }
        return v;
    }
}
