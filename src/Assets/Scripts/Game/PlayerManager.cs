/*
 * Keeps the process-wide list of Player objects behind a lazily created singleton, with static
 * helpers to build, add, find and remove players. Create clears the list and adds one player per
 * PlayerInfo, defaulting to player info 0. The player that makes the list one long is the one
 * given the gamepad. gamePlayerInfoArray is a separate static snapshot of PlayerInfo, filled from
 * the list by SetGamePlayerInfoArray.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine.UI;
using System;
using static Data;
using Newtonsoft.Json;
using System.IO;
public class PlayerManager
{
    public List<Player> list = new List<Player>();
    static PlayerInfo[] gamePlayerInfoArray_;
    /// <summary>
    /// Falls back to a one-element array holding player info 0 when nothing has been set.
    /// </summary>
    public static PlayerInfo[] gamePlayerInfoArray
    {
        get
        {
            if (gamePlayerInfoArray_ == null)
            {
                gamePlayerInfoArray_ = new PlayerInfo[] { PlayerInfoManager.GetInstance().Get(0) };
            }
            return gamePlayerInfoArray_;
        }
        set
        {
            gamePlayerInfoArray_ = value;
        }
    }
    /// <summary>
    /// Copies the current players' PlayerInfo in list order; an empty list gives an empty array,
    /// not the fallback.
    /// </summary>
    public static void SetGamePlayerInfoArray()
    {
        gamePlayerInfoArray = new PlayerInfo[PlayerManager.GetInstance().list.Count];
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            gamePlayerInfoArray[i] = PlayerManager.GetInstance().list[i].GetPlayerInfo();
        }
    }
    #region 静态
    static PlayerManager instance;
    public static PlayerManager GetInstance()
    {
        if (instance == null)
        {
            instance = new PlayerManager();
        }
        return instance;
    }
    public static void Clear()
    {
        GetInstance().list.Clear();
    }
    /// <summary>
    /// 使用玩家信息整体创建玩家实例
    /// </summary>
    /// <param name="piArray"></param>
    public static void Create(PlayerInfo[] piArray = null)
    {
        Clear();
        if (piArray == null)//玩家信息为空时自动生成玩家0
        {
            piArray = new PlayerInfo[] { PlayerInfoManager.GetInstance().Get(0) };
        }
        for (int i = 0; i < piArray.Length; i++)
        {
            Add(piArray[i]);
        }
    }
    /// <summary>
    /// 使用玩家信息增加玩家实例（不会判断玩家信息是否已存在）
    /// </summary>
    /// <param name="pi"></param>
    /// <returns></returns>
    public static Player Add(PlayerInfo pi)
    {
        Player p = Player.Create(pi);
        Add(p);
        return p;
    }
    /// <summary>
    /// Linear search comparing with ==; the first match wins and null means not found.
    /// </summary>
    public static Player Get(PlayerInfo pi)
    {
        Player o = null;
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            if (GetInstance().list[i].GetPlayerInfo() == pi)
            {
                o = GetInstance().list[i];
                break;
            }
        }
        return o;
    }
    /// <summary>
    /// 使用玩家信息删除玩家实例
    /// </summary>
    /// <param name="pi"></param>
    /// <returns></returns>
    public static Player Remove(PlayerInfo pi)
    {
        Player p = Get(pi);
        // Removes only when a player was found; the found player or null is returned.
        if (p)
        {
            Remove(p);
        }
        return p;
    }
    #endregion
    #region 动态
    /// <summary>
    /// 使用玩家实例增加玩家实例（不会判断玩家实例是否已存在）
    /// </summary>
    /// <param name="player"></param>
    public static void Add(Player player)
    {
        GetInstance().list.Add(player);
        // Count is checked after adding, so only a player added to an empty list gets useHandleK
        // and reads the gamepad.
        if (GetInstance().list.Count <= 1)
        {
            player.GetPlayerInput().useHandleK = true;
        }
    }
    /// <summary>
    /// 使用玩家实例删除玩家实例
    /// </summary>
    /// <param name="player"></param>
    public static void Remove(Player player)
    {
        GetInstance().list.Remove(player);
    }
    public static int GetPlayerCount()
    {
        return GetInstance().list.Count;
    }
    public static Player[] GetAllPlayer()
    {
        return GetInstance().list.ToArray();
    }
    /// <summary>
    /// Matches each player's soketID against the ID NetManager reports for the socket; null when
    /// none matches.
    /// </summary>
    public static Player GetPlayer_Net(Socket sk)
    {
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            if (GetInstance().list[i].GetPlayerInfo().soketID == NetManager.GetInstance().GetSocketID(sk))
            {
                return GetInstance().list[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Out-of-range indexes are clamped to the last or first player; an empty list gives null.
    /// </summary>
    public static Player GetPlayer(int index)
    {
        if (GetInstance().list.Count <= 0)
        {
            return null;
        }
        if (index >= GetInstance().list.Count)
        {
            index = GetInstance().list.Count - 1;
        }
        if (index < 0)
        {
            index = 0;
        }
        return GetInstance().list[index];
    }
    /// <summary>
    /// First player whose playerID equals id, or null.
    /// </summary>
    public static Player GetPlayer_ID(int id)
    {
        for (int i = 0; i < GetInstance().list.Count; i++)
        {
            if (GetInstance().list[i].GetPlayerInfo().playerID == id)
            {
                return GetInstance().list[i];
            }
        }
        return null;
    }
    #endregion
}
