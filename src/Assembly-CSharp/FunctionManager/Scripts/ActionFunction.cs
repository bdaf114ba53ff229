/// <summary>
/// 基础动作函数：注释、条件分支、循环和计时器，在动作函数列表中排在最前
/// 动作由FunctionManager中的游戏基础函数完成
/// </summary>
[FunctionClassInfo(Name = "基础")]
public class ActionFunction
{
    /// <summary>
    /// Each function here only forwards to the FunctionManager method of the same name; the
    /// attributes supply the name, text and help shown in the editor.
    /// </summary>
    [FunctionInfo(Name = "空函数", Explain = "不会执行任何操作")]
    public static void None()
    {
        FunctionManager.None();
    }

    [FunctionInfo(Name = "注释", Text = "——————·——————", Explain = "你可以输入一段文本用于注释,不会执行任何操作")]
    public static void Comment(string value)
    {
        FunctionManager.Comment(value);
    }

    [FunctionInfo(Name = "如果条件成立则运行Then否则运行Else", Text = "如果条件成立则运行Then否则运行Else")]
    public static void If_Then_Else(ConditionDataArray c, ActionDataArray t, ActionDataArray e)
    {
        FunctionManager.If_Then_Else(c, t, e);
    }

    /// <summary>
    /// The two default-value attributes give parameter 0 (startIndex) a default of 0 and parameter
    /// 1 (endIndex) a default of 10.
    /// </summary>
    [FunctionInfo(Name = "循环整数A做动作", Text = "For循环( 从下标·开始到下标·)")]
    [VarDataDefaultValue(Index = 0, Value = 0)]
    [VarDataDefaultValue(Index = 1, Value = 10)]
    public static void For_A(int startIndex, int endIndex, ActionDataArray a)
    {
        FunctionManager.For_A(startIndex, endIndex, a);
    }

    /// <summary>
    /// Runs until the condition fails, so actions that never change it keep looping, as its Explain
    /// text warns.
    /// </summary>
    [FunctionInfo(Name = "While循环", Text = "While循环(运行动作直到条件不成立)", Explain = "不建议初学者使用该函数，否则很容易造成死循环！")]
    public static void While(ConditionDataArray cda, ActionDataArray ada)
    {
        FunctionManager.While(cda, ada);
    }

    /// <summary>
    /// Defaults are an interval of 0.03 seconds and -1 runs, which the Explain text defines as
    /// unlimited.
    /// </summary>
    [FunctionInfo(Name = "内部计时器", Text = "开启一个计时器，每隔·秒运行一次动作。总共运行·次", Explain = "如果运行次数小于0则代表无限")]
    [VarDataDefaultValue(Index = 0, Value = 0.03f)]
    [VarDataDefaultValue(Index = 1, Value = -1)]
    public static void InteriorTimer(float time, int runNumber, ActionDataArray a)
    {
        FunctionManager.InteriorTimer(time, runNumber, a);
    }
}
