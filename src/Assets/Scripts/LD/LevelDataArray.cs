/*
 * Serialisable array of level data held in the base DataArray's typed array. Set rebuilds it from
 * the levels currently in LevelManager, and SetInitLevelData marks exactly one level as the
 * starting level.
 */
using System.Collections.Generic;

/// <summary>
/// 关卡数据数组
/// </summary>
public class LevelDataArray : DataArray
{
    public LevelDataArray()
    {
        SetType<LevelData>();
        da = new LevelData[0];
    }

    /// <summary>
    /// 所有关卡数据
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public LevelData[] ldArray
    {
        get
        {
            return GetDataArray<LevelData>();
        }
    }

    /// <summary>
    /// 按关卡管理器里的关卡更新关卡数据
    /// </summary>
    public static void Set()
    {
        Level[] levels = LevelManager.GetAllLevel();
        List<ObjectData> list = new List<ObjectData>();
        for (int i = 0; i < levels.Length; i++)
        {
            list.Add(levels[i].ld);
        }
        // Replaces the stored array on the shared game data, in LevelManager's order.
        GameData.GetInstance().lda.da = list.ToArray();
    }

    /// <summary>
    /// 设置初始关卡（为空时使用第一个关卡）
    /// </summary>
    public LevelData SetInitLevelData(LevelData ld)
    {
        LevelData[] lds = ldArray;
        // With a null argument the first level becomes the initial one; with no levels, null is
        // returned.
        if (ld == null && lds.Length > 0)
        {
            ld = lds[0];
        }
        for (int i = 0; i < lds.Length; i++)
        {
            // Every other level's isInit is cleared, so at most one level stays marked.
            lds[i].isInit = lds[i] == ld;
        }
        return ld;
    }
}
