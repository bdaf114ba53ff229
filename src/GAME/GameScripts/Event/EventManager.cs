/*
 * Holds global state shared by triggers and functions: a variable table, a loop counter, and the
 * current trigger unit. It also offers hooks for level selection, depth changes and data updates.
 * The instance exists only so OnUnitMoveEnd can serve as an XTween end handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 事件管理器：游戏中的公共事件和触发器函数使用的公共数据
/// </summary>
public class EventManager
{
    private static EventManager instance;

    /// <summary>
    /// 全局变量(FunctionManager、FunctionRoot_Action的设置全局变量)
    /// </summary>
    public static Dictionary<string, object> varDataDic = new Dictionary<string, object>();
    /// <summary>
    /// 循环整数A
    /// </summary>
    public static int integerA;
    /// <summary>
    /// 触发单位
    /// </summary>
    public static Unit triggerUnit;

    /// <summary>
    /// This and E_OnSetDepth are public delegate fields, not events, so any code can invoke or
    /// overwrite them. E_OnUpdateData can only be raised through OnUpdateData.
    /// </summary>
    public delegate void D_SelectLevel(Level level);
    /// <summary>
    /// 选择关卡后触发(LevelManager发送)
    /// </summary>
    public static D_SelectLevel E_SelectLevel;

    public delegate void D_OnSetDepth(float depth);
    /// <summary>
    /// 设置深度时触发
    /// </summary>
    public static D_OnSetDepth E_OnSetDepth;

    public delegate void D_OnUpdateData(object data);
    /// <summary>
    /// 数据更新时触发
    /// </summary>
    public static event D_OnUpdateData E_OnUpdateData;

    public static EventManager GetInstance()
    {
        if (instance == null)
        {
            instance = new EventManager();
        }
        return instance;
    }

    /// <summary>
    /// 数据(如图片切割、关卡改名)更新后调用
    /// </summary>
    public static void OnUpdateData(object data)
    {
        if (E_OnUpdateData != null)
        {
            E_OnUpdateData(data);
        }
    }

    /// <summary>
    /// 单位移动结束(XTween)：移动结束的单位成为触发单位，并发送单位的移动结束事件
    /// </summary>
    public void OnUnitMoveEnd(XTween xt)
    {
        // Tweens on objects without a Unit are ignored.
        Unit unit = xt.GetComponent<Unit>();
        if (unit == null)
        {
            return;
        }
        // Set before the unit's MoveEnd event runs, so functions started by that event read this
        // unit as the trigger unit.
        triggerUnit = unit;
        unit.RunUnitEvnet(UnitEvent.MoveEnd);
    }
}
