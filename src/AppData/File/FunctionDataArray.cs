/// <summary>
/// 函数数据数组：触发器的事件、条件或者动作
/// </summary>
public class FunctionDataArray
{
    public FunctionData[] fdArray = new FunctionData[0];

    /// <summary>
    /// 设置函数，不带参数时清空
    /// </summary>
    public void Set(params FunctionData[] fdArray)
    {
        // The array is stored by reference. Calling Set() with no arguments assigns an empty
        // array, so the loops below then run zero times.
        this.fdArray = fdArray;
    }

    /// <summary>
    /// 按顺序运行所有函数
    /// </summary>
    public void Run()
    {
        Run(null);
    }
    /// <summary>
    /// 按顺序运行所有函数，事件函数把触发器注册到事件上
    /// </summary>
    public void Run(TriggerData td)
    {
        for (int i = 0; i < fdArray.Length; i++)
        {
            fdArray[i].Run(td);
        }
    }

    /// <summary>
    /// 检测条件，所有条件成立才返回true
    /// </summary>
    public bool CheckingCondition()
    {
        for (int i = 0; i < fdArray.Length; i++)
        {
            // Only a boxed true passes. The first null, false or non-bool result returns false,
            // and later conditions are not run. An empty array returns true.
            if (!(fdArray[i].Run(null) is true))
                return false;
        }
        return true;
    }

    /// <summary>
    /// 获取显示的文本，每个函数一行
    /// </summary>
    public string GetValueText()
    {
        // An empty array shows "无" rather than an empty string.
        if (fdArray.Length <= 0)
            return "无";
        string[] strs = new string[fdArray.Length];
        for (int i = 0; i < fdArray.Length; i++)
        {
            strs[i] = fdArray[i].GetValueText(false, false);
        }
        return string.Join("\n", strs);
    }
}
