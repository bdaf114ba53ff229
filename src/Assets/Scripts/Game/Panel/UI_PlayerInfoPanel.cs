/*
 * Shows the player list as one selection frame per player. The list is rebuilt from
 * PlayerInfoManager when the panel is enabled or the network mode is set. list and sfList grow in
 * step, so the player at an index matches the frame at that index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 游戏大厅的玩家列表：参加游戏的玩家（联机时为房间里的所有玩家，主机显示自己的IP）
/// </summary>
public class UI_PlayerInfoPanel : MonoBehaviour
{
    public Transform grid;
    public Text ipText;

    private List<PlayerInfo> list = new List<PlayerInfo>();
    private List<UI_SelectFrame> sfList = new List<UI_SelectFrame>();

    void OnEnable()
    {
        Set(PlayerInfoManager.GetInstance().GetPlayerInfoArray());
    }

    void OnDisable()
    {
        // The IP line is hidden on disable and shown again only by SetNet(true).
        ipText.gameObject.SetActive(false);
    }

    public void Add(PlayerInfo pi)
    {
        list.Add(pi);
        // The row text is the name, followed by " (主机)" for the host and by the error in red when
        // one is set.
        string text = pi.name;
        if (pi.isHost)
        {
            text += " (主机)";
        }
        if (pi.error != null)
        {
            text += " <color=red>" + pi.error + "</color>";
        }
        sfList.Add(UI_SelectFrame.Create(text, grid));
    }

    public void Clear()
    {
        for (int i = 0; i < sfList.Count; i++)
        {
            Destroy(sfList[i].gameObject);
        }
        sfList.Clear();
        list.Clear();
    }

    public void Set(PlayerInfo[] pis)
    {
        Clear();
        for (int i = 0; i < pis.Length; i++)
        {
            Add(pis[i]);
        }
    }

    public void SetIP(string ip)
    {
        ipText.text = "主机IP：" + ip;
    }

    /// <summary>
    /// 联机：主机显示IP，加入的玩家不显示
    /// </summary>
    public void SetNet(bool isHost)
    {
        ipText.gameObject.SetActive(isHost);
        Set(PlayerInfoManager.GetInstance().GetPlayerInfoArray());
    }

    public PlayerInfo[] GetAllPlayerInfo()
    {
        return list.ToArray();
    }
}
