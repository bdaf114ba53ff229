/*
 * Static read-outs of the shared unit references that Unit keeps, plus lookups of a player's first
 * controlled unit through PlayerManager's list.
 */
using UnityEngine;

public partial class Unit
{
    [FunctionInfoAttribute(Name = "触发单位", Type = "R", Explain = "响应事件的触发单位，如事件为[任意单位死亡],则触发单位 = 死亡的单位,事件为[任意单位移动结束],触发单位 = 移动结束的单位")]
    public static Unit GetTriggerUnit()
    {
        return triggerUnit;
    }
    [FunctionInfoAttribute(Name = "目标单位", Type = "R", Explain = "对应事件的目标。如单位被碰撞，则目标单位 = 被碰撞的单位")]
    public static Unit GetTargetUnit()
    {
        return targetUnit;
    }
    [FunctionInfoAttribute(Name = "自身单位", Type = "R", Explain = "通常用来代指技能的拥有者")]
    public static Unit GetThisUnit()
    {
        return thisUnit;
    }
    [FunctionInfoAttribute(Name = "最后创建的单位", Type = "R")]
    public static Unit GetLastCreatedUnit()
    {
        return lastCreatedUnit;
    }


    /// <summary>
    /// Integer Random.Range excludes its upper bound, so any player index can be chosen. The unit
    /// taken is the one at index 0 of that player.
    /// </summary>
    [FunctionInfoAttribute(Name = "随机玩家单位", Type = "R", Explain = "随机获取一个玩家的单位")]
    public static Unit GetRandomPlayerUnit()
    {
        return PlayerManager.GetInstance().list[Random.Range(0, PlayerManager.GetInstance().list.Count)].uc.GetUnit(0);
    }

    /// <summary>
    /// Takes entry 0 of the player list and that player's unit at index 0.
    /// </summary>
    [FunctionInfoAttribute(Name = "主机玩家单位", Type = "R", Explain = "注意：这个函数只适用于单人游戏。返回值为第一个玩家所控制的单位")]
    public static Unit GetPlayerUnit()
    {
        return PlayerManager.GetInstance().list[0].uc.GetUnit(0);
    }



    [FunctionInfoAttribute(Name = "指定玩家单位", Type = "R", Explain = "从玩家·中获取单位")]
    public static Unit GetSpecifyPlayerUnit(Player p)
    {
        return p.uc.GetUnit(0);
    }




}
