/*
 * Builds "[GRL]" ranking-list requests and passes them to ClientControl.Send with a callback. The
 * same class also holds the reply: a slice of clearance entries, totals, averages and the player's
 * own rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingList {
    public int startIndex;
    public int length;
    public ClearanceInfo[] cis;

    public int count;

	/// <summary>
	/// 玩家排名
	/// </summary>
	public int playerRanking;

    public int deathAVG;
    public float timeAVG;


    /// <summary>
    /// 用于获取排行
    /// </summary>
    public GameInfoData gid;
    
    
    public static void GetRankingList(string id, ClientControl.D_Callback_JTI callback, int loadCount = 17) {
        JsonTI jt = new JsonTI();
        jt.type = "[GRL]";
        jt.rl = new RankingList();
        // Only length is filled in on the request list. loadCount (17 by default) sets how many
        // entries are asked for, and content carries the level id.
        jt.rl.length = loadCount;
        jt.content = id;
        jt.userInfo = User.GetUserInfo();

        ClientControl.Send(jt, callback);
    }

    public static void GetRankingList(GameInfoData gid, ClientControl.D_Callback_JTI callback, int loadCount = 17) {
        if (gid == null) {
            return;
        }


        JsonTI jt = new JsonTI();
        jt.type = "[GRL]";
        jt.rl = new RankingList();
        jt.rl.length = loadCount;
        jt.content = gid.id;
        jt.gid = gid;
        jt.userInfo = User.GetUserInfo();

        ClientControl.Send(jt, callback);
    }
}
