using UnityEngine;

/// <summary>
/// 用于保存FunctionManger中的一些参数
/// </summary>
public class FunctionVar
{
    /// <summary>
    /// Written before each action run by SelectUnitGroupRunAction. It keeps the last unit
    /// afterwards.
    /// </summary>
    public static Unit selectUnit;

    /// <summary>
    /// 监测到的最后一次按下的按键
    /// </summary>
    public static KeyCode lastKey;

    public static Player triggerPlayer;
}
