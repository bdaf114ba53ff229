/*
 * Action functions for triggers: static methods tagged with FunctionInfoAttribute that branch,
 * loop, set globals in EventManager.varDataDic, start timers and run actions per unit. Each method
 * runs any nested ConditionDataArray or ActionDataArray it receives directly.
 */
using UnityEngine;
using System;
/// <summary>
/// 函数的根，搜集合适的函数，用于动态创建函数列表
/// </summary>
public class FunctionRoot_Action
{
    #region 游戏基础函数
    [FunctionInfoAttribute(Name = "空函数", Explain = "不会执行任何操作")]
    public static void None() { }

    [FunctionInfoAttribute(Name = "注释", Text = "——————·——————", Explain = "你可以输入一段文本用于注释,不会执行任何操作")]
    public static void Comment(string value) { }

    [FunctionInfoAttribute(Name = "如果条件成立则运行Then否则运行Else", Text = "如果条件成立则运行Then否则运行Else")]
    public static void If_Then_Else(ConditionDataArray c, ActionDataArray t, ActionDataArray e)
    {
        if (c.CheckingCondition())
        {
            t.Run();
        }
        else
        {
            e.Run();
        }
    }

    [FunctionInfoAttribute(Name = "循环整数做动作", Text = "For循环(使用变量·从下标·开始到下标·)")]
    [VarDataDefaultValue(Index = 0, Value = "i")]
    [VarDataDefaultValue(Index = 1, Value = 0)]
    [VarDataDefaultValue(Index = 2, Value = 10)]
    public static void For_A(string varName, int startIndex, int endIndex, ActionDataArray a)
    {
        // Makes sure the named global holds an int before counting: a missing entry is added as 0,
        // and a non-int value is replaced with 0.
        if (EventManager.varDataDic.ContainsKey(varName))
        {
            if (!(EventManager.varDataDic[varName] is int))
            {
                EventManager.varDataDic[varName] = 0;
            }
        }
        else
        {
            EventManager.varDataDic.Add(varName, 0);
        }

        // Counts in the named variable rather than a fixed counter: "i" from 0 to 10 runs a ten
        // times with i = 0..9, and equal bounds run nothing. Actions must leave an int in that
        // entry, because each step casts it.
        if (startIndex < endIndex)
        {
            EventManager.varDataDic[varName] = startIndex;
            while ((int)EventManager.varDataDic[varName] < endIndex)
            {
                a.Run();
                EventManager.varDataDic[varName] = (int)EventManager.varDataDic[varName] + 1;

            }
        }
        else
        {
            EventManager.varDataDic[varName] = startIndex;
            while ((int)EventManager.varDataDic[varName] > endIndex)
            {
                a.Run();
                EventManager.varDataDic[varName] = (int)EventManager.varDataDic[varName] - 1;
            }
        }
    }

    [FunctionInfoAttribute(Name = "While循环", Text = "While循环(运行动作直到条件不成立)", Explain = "不建议初学者使用该函数，否则很容易造成死循环！")]
    public static void While(ConditionDataArray cda, ActionDataArray ada)
    {
        int count = 0;

        // ada runs at most 99 times: count reaches 100 on the hundredth true check, and the loop
        // breaks before running.
        while (cda.CheckingCondition())
        {
            count++;
            if (count >= 100)
            {
                break;
            }

            ada.Run();
        }
    }

    [FunctionInfoAttribute(Name = "设置全局变量", Text = "设置一个全局变量，类型为·，名字为·，值为·", Explain = "如果有同名变量，则会覆盖掉前面的。你可以在所有函数中使用")]
    public static void SetVariable(VariableType type, VariableName name, VarData value)
    {
        if (!EventManager.varDataDic.ContainsKey(name.value))
        {
            EventManager.varDataDic.Add(name.value, value.Get(false));
        }
        else
        {
            EventManager.varDataDic[name.value] = value.Get(false);
        }
    }


    [FunctionInfoAttribute(Name = "内部计时器", Text = "开启一个计时器，每隔·秒运行一次动作。总共运行·次", Explain = "如果运行次数小于0则代表无限")]
    [VarDataDefaultValue(Index = 0, Value = 0.03f)]
    [VarDataDefaultValue(Index = 1, Value = -1)]
    public static void InteriorTimer(float time, int runNumber, ActionDataArray a)
    {
        if (runNumber == 0) { return; }
        // Zero runs returns at once; a negative count makes the timer loop without end.
        Timer t = Timer.Create(null, time);
        if (runNumber > 0)//计数执行
        {
            t.runNumber = runNumber;
        }
        else
        {
            t.isLoop = true;
        }
        t.runFunctionDataArray = a;
    }

    [FunctionInfoAttribute(Name = "选取单位组内单位做动作", Text = "选取·运行动作")]
    public static void SelectUnitGroupRunAction(Unit[] unitGroup, ActionDataArray action)
    {
        if (unitGroup != null)
        {
            for (int i = 0; i < unitGroup.Length; i++)
            {
                // Each unit goes into FunctionVar.selectUnit before its run, and the last one
                // stays there afterwards.
                FunctionVar.selectUnit = unitGroup[i];
                action.Run();
            }
        }
    }
    #endregion
}
