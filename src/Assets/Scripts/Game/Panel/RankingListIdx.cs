/// <summary>
/// 排行榜的特殊读取数量（RankingList.GetRankingList 的 loadCount）
/// </summary>
public static class RankingListIdx
{
    /// <summary> 读取带有录像（UnitRECInfo）的排名 </summary>
    public const int UREC = -1;
}
