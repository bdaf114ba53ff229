/*
 * Keeps a list of PlayerInfo records in a lazily created singleton that starts with one default
 * player for index 0. Records are added with names and IDs adjusted to avoid clashes. They are
 * looked up by player ID or by this machine's network ID, replaced or removed by socket ID, and
 * written to PlayerPrefs as JSON through XJson.
 */
using System.Collections.Generic;
using UnityEngine;

public  class PlayerInfoManager
{
    public const string SAVE_NAME = "[PlayerInfo]";
    public static PlayerInfoManager instance;

    List<PlayerInfo> list = new List<PlayerInfo>();

    public static PlayerInfoManager GetInstance()
    {
        if (instance == null)
        {
            instance = new PlayerInfoManager();
            instance.LoadPlayerInfo();
        }
        return instance;
    }

    /// <summary>
    /// 载入玩家信息
    /// </summary>
    void LoadPlayerInfo()
    {
        Add(0);
    }

    public void SavePlayerInfo()
    {
        PlayerPrefs.SetString(SAVE_NAME, PlayerInfoArrayToJson());
    }

    string PlayerInfoArrayToJson()
    {
        return XJson.ToJson(list.ToArray(), false);
    }
    PlayerInfo[] JsonToPlayerInfoArray(string json)
    {
        return XJson.ToObject<PlayerInfo[]>(json);
    }
    /// <summary>
    /// 添加玩家
    /// </summary>
    /// <param name="index"></param>
    public PlayerInfo Add(int index)
    {
        // A new record uses the index for both playerID and keyIndex and is named "玩家" plus index
        // + 1, so index 0 gives "玩家1".
        PlayerInfo getPlayer = new PlayerInfo();
        getPlayer.playerID = index;
        getPlayer.keyIndex = index;
        getPlayer.name = ("玩家" + (index + 1));
        Add(getPlayer);
        return getPlayer;
    }

    public void Add(PlayerInfo pi)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // A clashing name gets "_" appended and the scan counter is reset.
            if (pi.name == list[i].name)
            {
                pi.name += "_";
                i = 0;
            }
        }
        while (list.Exists(p => p.playerID == pi.playerID)) pi.playerID++;
        // By this point the playerID has been raised until no entry uses it: with IDs 0 and 1
        // taken, a requested 0 becomes 2.
        list.Add(pi);
    }
    /// <summary>
    /// 获取网络玩家信息
    /// </summary>
    /// <returns></returns>
    public PlayerInfo Get_Net()
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Matches the record whose socket ID equals this machine's network ID from NetManager,
            // or returns null if none does.
            if (list[i].soketID == NetManager.GetInstance().GetNetID())
            {
                return list[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 替换指定玩家信息
    /// </summary>
    /// <param name="pi"></param>
    public void Replace(PlayerInfo pi)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Replaces the first record with the same socket ID, and does nothing if none matches.
            if (pi.soketID == list[i].soketID)
            {
                list[i] = pi;
                return;
            }
        }
    }
    /// <summary>
    /// 获取玩家消息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public PlayerInfo Get(int index)
    {
        return Get_ID(index);
    }
    /// <summary>
    /// 获取玩家消息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public PlayerInfo Get_ID(int id)
    {
        
        // Negative IDs are read as 0. A missing ID is not an error: a default record is created
        // and stored with Add, and since no entry holds that ID, the record keeps it.
        if (id < 0) id = 0;
        
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].playerID == id)
            {
                return list[i];
            }
        }

       
        PlayerInfo pi = Add(id);
        return pi;
    }

    /// <summary>
    /// 设置玩家消息列表
    /// </summary>
    /// <param name="pis"></param>
    public void SetPlayerInfoArray(PlayerInfo[] pis)
    {
        // A null array leaves the list unchanged. Otherwise the list takes exactly the given
        // records, without the clash checks that Add applies.
        if (pis == null) return;
        list.Clear();
        for (int i = 0; i < pis.Length; i++)
        {
            list.Add(pis[i]);
        }
    }
    /// <summary>
    /// 获取玩家消息列表
    /// </summary>
    /// <returns></returns>
    public PlayerInfo[] GetPlayerInfoArray()
    {
       
        return list.ToArray();
    }
    /// <summary>
    /// 通过Soket删除玩家
    /// </summary>
    /// <param name="sk"></param>
    public void Remove(System.Net.Sockets.Socket sk)
    {
        for (int i = 0; i < list.Count; i++)
        {
           
            // Removes only the first record whose socket ID matches the ID NetManager gives for
            // this socket.
            if (list[i].soketID == NetManager.GetInstance().GetSocketID(sk))
            {
               
                list.RemoveAt(i);
                return;
            }
        }
    }
    /// <summary>
    /// 清空玩家消息
    /// </summary>
    public void Clear()
    {
        list.Clear();
    }

   
}
