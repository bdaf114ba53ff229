using Newtonsoft.Json;
/// <summary>
/// 玩家消息
/// </summary>
public class PlayerInfo
{
    /// <summary>
    /// 玩家组id 本地无意义
    /// </summary>
    public int team = 1;
    /// <summary>
    /// 玩家ID 这个ID不会出现重复
    /// </summary>
    public int playerID;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string name = string.Empty ;
    /// <summary>
    /// 玩家网络ID
    /// </summary>
    public string soketID;
    /// <summary>
    /// 是房主
    /// </summary>
    public bool isHost;
    /// <summary>
    /// 是否联机
    /// </summary>
    public bool isNet;

    public string error;

    /// <summary>
    /// 按键编号 从0开始 ↑↓←→ABC...
    /// </summary>
    public int keyIndex;
    /// <summary>
    /// 是本地玩家
    /// </summary>
    [JsonIgnore]
    public bool IsLocalPlayer
    {
        get
        {
            // Offline players are always local. Networked ones are local only when soketID equals
            // NetManager's id.
            if (isNet == false) return true;
            if (soketID == NetManager.GetInstance().GetNetID())
            {
                return true;
            }
            return false;
        }
    }
}
