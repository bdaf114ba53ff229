using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡数据
/// 关卡大小以格子为单位：中间 x * y 格，再向左右上下扩展 offset 格
/// </summary>
public class LevelData : ObjectData
{
    /// <summary>
    /// 死亡加载模式
    /// </summary>
    public enum LoadMode
    {
        [Info(Name = "使用全局设置")]
        UseGlobal,
        [Info(Name = "死亡后重新加载")]
        DeathReload,
        [Info(Name = "死亡后复活")]
        DeathRevive,
    }

    /// <summary>
    /// 是初始关卡
    /// </summary>
    public bool isInit;

    /// <summary>
    /// 宽（格子）
    /// </summary>
    public int x = 31;

    /// <summary>
    /// 高（格子）
    /// </summary>
    public int y = 17;

    public int leftOffset;
    public int rightOffset;
    public int upOffset;
    public int downOffset;

    /// <summary>
    /// 游戏中的大小（可以被触发器修改，不保存）
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int leftOffset_Game;
    [Newtonsoft.Json.JsonIgnore]
    public int rightOffset_Game;
    [Newtonsoft.Json.JsonIgnore]
    public int upOffset_Game;
    [Newtonsoft.Json.JsonIgnore]
    public int downOffset_Game;

    /// <summary>
    /// 背景ID
    /// </summary>
    public string gbdID;

    /// <summary>
    /// 背景音乐ID
    /// </summary>
    public string adID;

    /// <summary>
    /// 死亡加载模式
    /// </summary>
    public LoadMode lm = LoadMode.UseGlobal;

    /// <summary>
    /// 放置的单位
    /// </summary>
    public PlaceUnitDataArray puda = new PlaceUnitDataArray() { pudArray = new PlaceUnitData[0] };

    /// <summary>
    /// 玩家留言
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public List<PlayerMessage.PMInfo> pmiList;

    public LevelData()
    {
        name = "关卡";
    }

    /// <summary>
    /// 大小（格子）
    /// </summary>
    public Vector2 GetSize()
    {
        // In the game scene the size uses the _Game offsets, which triggers may change and which
        // are not saved. Elsewhere it uses the saved offsets. Example: x = 31, left 2, right 3
        // gives a width of 36 cells.
        if (Scene.IsGameScene)
            return new Vector2(x + leftOffset_Game + rightOffset_Game, y + upOffset_Game + downOffset_Game);
        return new Vector2(x + leftOffset + rightOffset, y + upOffset + downOffset);
    }

    /// <summary>
    /// 中心（格子）
    /// </summary>
    public Vector2 GetCenter()
    {
        // The center is measured from the middle of the x * y block, and each offset moves it half
        // a cell per cell added. Example: right 4, left 0 moves it 2 cells right.
        if (Scene.IsGameScene)
            return new Vector2(rightOffset_Game - leftOffset_Game, upOffset_Game - downOffset_Game) * 0.5f;
        return new Vector2(rightOffset - leftOffset, upOffset - downOffset) * 0.5f;
    }
}
