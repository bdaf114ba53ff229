/*
 * Collections of Player references with helpers to add, remove, pick and iterate over players.
 * Create remembers the newest group for LastCreatePlayerGroup, and GetAllPlayer refills one shared
 * group from PlayerManager's list. SelectPlayerGroupRunAction exposes the current player through
 * the static SelectPlayer while it runs an action array.
 */
using System.Collections.Generic;
using System;

[FunctionClassInfo(Name = "玩家组")]
public class PlayerGroup
{
    private static PlayerGroup lastCreatedPlayerGroup;
    public List<Player> list = new List<Player>();

    [FunctionInfoAttribute(Name="创建玩家组",Type="A")]
    public static PlayerGroup Create()
    {
        lastCreatedPlayerGroup = new PlayerGroup();
        return lastCreatedPlayerGroup;
    }

    private static PlayerGroup apg;

    [FunctionInfoAttribute(Name ="所有玩家", Type = "R")]
    public static PlayerGroup GetAllPlayer()
    {
        // The same group instance is returned on every call and rebuilt from PlayerManager each
        // time, so edits to it are lost on the next call. Its first creation also becomes the last
        // created group.
        if (apg == null)
        {
            apg = Create();
        }
        
        apg.Clear();
            for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
            {
                apg.list.Add(PlayerManager.GetInstance().list[i]);
            }
       
        return apg;
    }

    [FunctionInfoAttribute(Name = "添加玩家", Text = "为·中添加玩家·")]
    public  void AddPlayer(Player player)
    {
        // Duplicates are ignored, so a player added through this method appears only once.
        if (!list.Contains(player))
        {
            list.Add(player);
        }
    }
    [FunctionInfoAttribute(Name = "删除玩家", Text = "从·中删除玩家·")]
    public void RemovePlayer(Player player)
    {
        if (list.Contains(player))
        {
            list.Remove(player);
        }
    }

    [FunctionInfoAttribute(Name = "清空玩家组", Text = "清空·")]
    public void Clear()
    {
        list.Clear();
    }

    [FunctionInfoAttribute(Name = "玩家组中玩家数量", Text = "·中玩家数量", Type = "R")]
    public int GetPlayerCount()
    {
        return list.Count;
    }

    [FunctionInfoAttribute(Name = "获取玩家(下标)", Text = "从·中获取下标为·的玩家", Type = "R")]
    public  Player GetPlayer(int index)
    {
        if (list.Count <= 0)
        {
            return null;
        }

        // An out-of-range index is clamped: with 3 players, -1 gives the first player and 7 gives
        // the third.
        if (index < 0)
        {
            index = 0;
        }
        else if (index >= list.Count)
        {
            index = list.Count - 1;
        }
        
        return list[index];
    }


    [FunctionInfoAttribute(Name = "获取玩家(随机)", Text = "从·中随机获取一位玩家", Type = "R")]
    public Player GetRandomPlayer()
    {
        if (list.Count <= 0)
        {
            return null;
        }

        // Unity's integer Random.Range excludes the upper bound, so any index from 0 to Count - 1
        // can be picked.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    [FunctionInfoAttribute(Name = "最后创建的玩家组", Type = "R")]
    public static PlayerGroup LastCreatePlayerGroup()
    {
        return lastCreatedPlayerGroup;
    }
    [FunctionInfoAttribute(Name = "选取单位", Type = "R")]
    public static Player SelectPlayer;

    [FunctionInfoAttribute(Name = "选取玩家组中玩家做动作", Text = "选取·中玩家做动作")]
    public void SelectPlayerGroupRunAction(ActionDataArray ada)
    {
        for (int i = 0; i < list.Count; i++)
			{
			    // SelectPlayer is set before each run so the action can read the current player.
			    // After the loop it still holds the last player.
			    SelectPlayer = list[i];

                ada.Run(null);
			}
    }

   
}
