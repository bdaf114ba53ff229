/*
 * Loads and saves a game's slot-label list through InternalData, under "[GameArchiveArray]" plus
 * the extended game id, so all slots of one game share one record. Both methods skip null or empty
 * game data.
 */
using UnityEngine;

public class GameArchiveArray
{
    public const string KEY = "[GameArchiveArray]";
	public GameArchiveArray()
	{}

    /// <summary>存档时间数据key字符串</summary>
    public static string GetKey(string id)
    {
        return KEY + id;
    }

    public static GameArchiveArrayData Load(GameData gd)
    {
        if (gd == null || gd.IsNullData())
        {
            return null;
        }
        GameArchiveArrayData garad = InternalData.Load<GameArchiveArrayData>(GetKey(gd.egid.id));
        return garad;
    }
    /// <summary>
    /// 保存时间数据
    /// </summary>
    public static void Save(GameData gd, GameArchiveArrayData gaad)
    {
        if (gd == null || gd.IsNullData())
        {
            return;
        }
        InternalData.Save(GetKey(gd.egid.id), gaad);
    }

}
