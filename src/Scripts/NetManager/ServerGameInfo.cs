/*
 * Plain data records for server-side game stats, world records and clearance results, with two
 * derived values on ServerGameInfo.
 */
using UnityEngine;
public class WorldRecordInfo
{
    public WorldRecordInfo()
    {

    }
    public string worldRecordID;
    public string worldRecordName;
    public float worldRecordTime;
}
public class ServerGameInfo
{
    public bool autoUpdate;
    public int ver;
    public int downloadTimes;
    public int clearanceTimes;
    public long fileSize;
    public WorldRecordInfo wri;
    #region 评价
    public int like;
    public int disLike;
    public string[] favorites;
    public bool isLike;
    public bool isDisLike;
    #endregion
    public ServerGameInfo()
    {

    }
    /// <summary>
    /// Net rating: 12 likes and 5 dislikes give 7, and the result can go negative.
    /// </summary>
    public int GetLike()
    {
        return like - disLike;
    }
    /// <summary>
    /// Clearance rate: 30 clearances over 120 downloads gives 0.25; zero in either count gives 0.
    /// </summary>
    public float GetCR()
    {
        if (clearanceTimes == 0 || downloadTimes == 0)
        {
            return 0;
        }
        else
        {
            return (float)clearanceTimes / (float)downloadTimes;
        }
    }
}
public class ClearanceInfo
{
    public int r;
    public string n;
    public string u;
    
    public float t;
    public int d;
    public bool urec;
    public int v;
    public float time;
    public GameResourceData[] grds;
    public ClearanceInfo()
    {

    }
}
