/*
 * Supplies the value-returning functions a trigger can call, each tagged with FunctionInfo. Some
 * read state that the event system shares, such as EventManager.triggerUnit,
 * EventManager.integerA, FunctionVar.selectUnit and FunctionVar.lastKey, so their result depends
 * on which event or loop is running when they are called. The rest are helpers for conversion,
 * arithmetic, randomness and comparison. Operator parameters carry a string in value, and each
 * method branches on that string, falling back to the first operand or to false when none matches.
 */
using System;
using UnityEngine;

public class ReturnFunctionManager
{
    /// <summary>
    /// Read by GetLastCreatedUnit; it stays null until something assigns it.
    /// </summary>
    public static Unit lastCreatedUnit;

    [FunctionInfo(Name = "默认值")]
    public static object GetNullValue()
    {
        return null;
    }

    [FunctionInfo(Name = "从变量中获取", Text = "变量:·")]
    public static object GetVariableValue(string name)
    {
        if (EventManager.varDataDic.ContainsKey(name))
        {
            return EventManager.varDataDic[name];
        }
        return null;
    }

    [FunctionInfo(Name = "最后创建的单位", Explain = "当你创建完一个单位后，可以用这个函数获取")]
    public static Unit GetLastCreatedUnit()
    {
        return lastCreatedUnit;
    }

    [FunctionInfo(Name = "选取单位", Explain = "对应函数[选取单位组内单位做动作],代表选取的单位")]
    public static Unit GetSelectUnit()
    {
        return FunctionVar.selectUnit;
    }

    [FunctionInfo(Name = "触发单位", Explain = "响应事件的触发单位，如事件为[任意单位死亡],则触发单位 = 死亡的单位,事件为[任意单位移动结束],触发单位 = 移动结束的单位")]
    public static Unit GetTriggerUnit()
    {
        return EventManager.triggerUnit;
    }

    [FunctionInfo(Name = "玩家控制的单位", Explain = "注意：这个函数只适用于单人游戏。返回值为第一个玩家所控制的单位")]
    public static Unit GetPlayerControlUnit()
    {
        // Takes unit slot 0 of the first player, so at least one player with a unit must exist or
        // the indexing fails.
        return PlayerManager.GetInstance().list[0].uc.GetUnit(0);
    }

    [FunctionInfo(Name = "转换整数到实数", Text = "转换·到实数")]
    public static float ConvertIntegerToReal(int integer)
    {
        // Implicit int-to-float conversion; integers above 16777216 lose precision, so 16777217
        // comes back as 16777216.
        return integer;
    }

    [FunctionInfo(Name = "算数运算", Text = "计算···", Explain = "%为取余符号(详细信息请看百度)")]
    public static float ArithmeticOperation_Real(float value, ArithmeticOperator ao, float value2)
    {
        // An unknown operator string returns value unchanged. Float division by zero gives
        // infinity or NaN rather than an error, and % keeps the sign of value: -7 % 3 is -1.
        switch (ao.value)
        {
            case "+":
                return value + value2;
            case "-":
                return value - value2;
            case "*":
                return value * value2;
            case "/":
                return value / value2;
            case "%":
                return value % value2;
            default:
                return value;
        }
    }

    [FunctionInfo(Name = "随机实数", Text = "随机一个实数，范围在· - ·之间", Explain = "随机一个实数,范围在最小值到最大值之间")]
    public static float RandomReal(float min, float max)
    {
        // Unity's float Range can return either bound, so both min and max are reachable.
        return UnityEngine.Random.Range(min, max);
    }

    [FunctionInfo(Name = "循环整数A", Explain = "对应循环函数")]
    public static int GetIntegerA()
    {
        return EventManager.integerA;
    }

    [FunctionInfo(Name = "算数运算", Text = "计算···", Explain = "%为取余符号(详细信息请看百度)")]
    public static int ArithmeticOperation_Integer(int value, ArithmeticOperator ao, int value2)
    {
        // Uses the same branching as the float version, but / truncates toward zero (7 / 2 is 3,
        // -7 / 2 is -3). Dividing or taking % by zero throws DivideByZeroException, and overflow
        // wraps.
        switch (ao.value)
        {
            case "+":
                return value + value2;
            case "-":
                return value - value2;
            case "*":
                return value * value2;
            case "/":
                return value / value2;
            case "%":
                return value % value2;
            default:
                return value;
        }
    }

    [FunctionInfo(Name = "转换实数到整数", Text = "转换·到整数")]
    public static int ConvertRealToInteger(float real)
    {
        // The cast truncates toward zero: 2.9 becomes 2 and -2.9 becomes -2.
        return (int)real;
    }

    [FunctionInfo(Name = "随机整数", Text = "随机一个整数，范围在· - ·之间", Explain = "随机一个整数,范围在最小值到最大值之间")]
    public static int RandomInteger(int min, int max)
    {
        // Unity's int Range excludes its upper bound, so adding 1 makes max reachable: (1, 6)
        // yields 1 through 6. When max is int.MaxValue, the addition overflows.
        return UnityEngine.Random.Range(min, max + 1);
    }

    [FunctionInfo(Name = "最后按下的按键", Explain = "对应事件[玩家按下按键]")]
    public static KeyCode GetKey()
    {
        return FunctionVar.lastKey;
    }

    [FunctionInfo(Name = "获取单位名字")]
    public static string GetUnitName(Unit unit)
    {
        // Unity's bool test is false for a null or destroyed unit, which then gets an empty name.
        if (unit)
        {
            return unit.UD.name;
        }
        return "";
    }

    [FunctionInfo(Name = "转换整数到字符串", Text = "转换·到字符串")]
    public static string ConvertIntegerToString(int number)
    {
        return number.ToString();
    }

    [FunctionInfo(Name = "转换实数到字符串", Text = "转换·到字符串")]
    public static string ConvertRealToString(float number)
    {
        // ToString uses the current culture, so the decimal separator can differ between machines.
        return number.ToString();
    }

    [FunctionInfo(Name = "概率成立", Text = "如果概率·成立", Explain = "随机0-100的实数，如果随机值比你设置的值小则为真，否则为假")]
    public static bool Probability(float value)
    {
        // The roll lies in 0..100 inclusive. With <=, a value of 100 or more is always true, a
        // negative value is always false, and 0 succeeds only on an exact 0 roll. Each call also
        // logs the roll.
        float rValue = UnityEngine.Random.Range(0, (float)100);
        Debug.Log(rValue + "_______" + value);
        if (rValue <= value)
        {
            return true;
        }
        return false;
    }

    [FunctionInfo(Name = "所有条件成立", Text = "所有条件成立·", Explain = "如果所有条件成立则返回true，否则返回false")]
    public static bool CompleteAllConditions(ConditionDataArray cda)
    {
        int i = 0;
        // Runs each condition in order with a null argument and stops at the first false, so an
        // empty array yields true. A Run result that is not a bool throws at the cast.
        for (; i < cda.fdArray.Length; i++)
        {
            if (!(bool)cda.fdArray[i].Run(null))
                return false;
        }
        return true;
    }

    [FunctionInfo(Name = "按键比较", Text = "如果···")]
    public static bool KeyComparison(KeyCode value, ComparisonOperator2 co2, KeyCode targetValue)
    {
        // && binds tighter than ||, so this is true for equal values with "==" or unequal values
        // with "!="; any other operator string gives false.
        if (value == targetValue && co2.value == "==" || value != targetValue && co2.value == "!=")
        {
            return true;
        }
        return false;
    }

    [FunctionInfo(Name = "布尔比较", Text = " 如果···")]
    public static bool BooleanComparison(bool value, ComparisonOperator2 co2, bool targetValue)
    {
        if (value == targetValue && co2.value == "==" || value != targetValue && co2.value == "!=")
        {
            return true;
        }
        return false;
    }

    [FunctionInfo(Name = "单位死亡?", Text = " ·是死亡的")]
    public static bool UnitIsDeath(Unit unit)
    {
        if (unit == null)
        {
            return true;
        }
        // A unit counts as dead while it holds a state of type Death; a null unit was already
        // treated as dead above.
        if (unit.GetState(UnitStateType.Death) != null)
        {
            return true;
        }
        return false;
    }

    [FunctionInfo(Name = "单位比较", Text = " 如果···")]
    public static bool UnitComparison(Unit unit, ComparisonOperator2 co2, Unit targetUnit)
    {
        // Compares unit instances, so two units made from the same data are still unequal.
        if (unit == targetUnit && co2.value == "==" || unit != targetUnit && co2.value == "!=")
        {
            return true;
        }
        return false;
    }

    [FunctionInfo(Name = "整数比较", Text = "如果···")]
    public static bool IntegerComparison(int number, ComparisonOperator comparisonOperator, int targetNumber)
    {
        // Checks the six operator strings in turn; an unrecognized one returns false.
        if (comparisonOperator.value == ">")
        {
            return number > targetNumber;
        }
        else if (comparisonOperator.value == ">=")
        {
            return number >= targetNumber;
        }
        else if (comparisonOperator.value == "<")
        {
            return number < targetNumber;
        }
        else if (comparisonOperator.value == "<=")
        {
            return number <= targetNumber;
        }
        else if (comparisonOperator.value == "==")
        {
            return number == targetNumber;
        }
        else if (comparisonOperator.value == "!=")
        {
            return (number == targetNumber) ? false : true;
        }
        return false;
    }

    [FunctionInfo(Name = "实数比较", Text = " 如果···")]
    public static bool RealComparison(float number, ComparisonOperator comparisonOperator, float targetNumber)
    {
        if (comparisonOperator.value == ">")
        {
            return number > targetNumber;
        }
        else if (comparisonOperator.value == ">=")
        {
            return number >= targetNumber;
        }
        else if (comparisonOperator.value == "<")
        {
            return number < targetNumber;
        }
        else if (comparisonOperator.value == "<=")
        {
            return number <= targetNumber;
        }
        else if (comparisonOperator.value == "==")
        {
            // Exact float equality, so two values reached by different arithmetic can compare
            // unequal because of a rounding step.
            return number == targetNumber;
        }
        else if (comparisonOperator.value == "!=")
        {
            return (number == targetNumber) ? false : true;
        }
        return false;
    }

    [FunctionInfo(Name = "字符串比较", Text = " 如果···")]
    public static bool StringComparison(string value, ComparisonOperator comparisonOperator2, string targetValue)
    {
        // String == compares contents. Although this parameter type is used for the six-way
        // comparisons, only "==" and "!=" are matched here; any other operator returns false.
        if (value == targetValue && comparisonOperator2.value == "==" || value != targetValue && comparisonOperator2.value == "!=")
        {
            return true;
        }
        return false;
    }

    [FunctionInfo(Name = "获取鼠标坐标", Explain = "对手机无效,返回(0,0)")]
    public static Vector2 GetTouchPos()
    {
        // Converts the screen mouse position through Camera.main; the implicit conversion to
        // Vector2 drops the z of the resulting Vector3.
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    [FunctionInfo(Name = "获取单位坐标(二维)")]
    public static Vector2 GetUnitPos(Unit unit)
    {
        if (unit != null)
        {
            // A null unit yields the origin, which cannot be told apart from a unit standing
            // there.
            return unit.Pos2D;
        }
        return Vector2.zero;
    }

    [FunctionInfo(Name = "向量偏移", Text = "·向·角度偏移·距离")]
    public static Vector2 VectorOffset(Vector2 v, float angle, float dis)
    {
        // Adds the direction from Tool.AngleToVector, scaled by dis, to v.
        return v + Tool.AngleToVector(angle) * dis;
    }

    [FunctionInfo(Name = "获取单位坐标(三维)")]
    public static Vector3 GetUnitPos_V3(Unit unit)
    {
        if (unit != null)
        {
            // Unlike GetUnitPos, this keeps z, which is the depth that SetDepth writes.
            return unit.transform.position;
        }
        return Vector3.zero;
    }

    public enum Test
    {
        yes,
        no
    }

    [FunctionInfo(Name = "测试")]
    public static float asd = 1234;

}
