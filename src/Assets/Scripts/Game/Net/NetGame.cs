/*
 * Runs a networked match on top of NetManager, with the host acting as server. SetGame records the
 * local player's ID in the shared snapshot `spi` and subscribes the read and disconnect handlers.
 * Until the game starts, clients send LOADEND every 0.2 s. The server marks each sender as loaded
 * and broadcasts STARTGAME once every player is loaded. After the start, LateUpdate packs the
 * local player's input and unit 0 state into `spi` each frame and sends it. OnRead queues
 * snapshots from other players in `spiList`, and FixedUpdate applies them to those players' units.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Sockets;
using System.Collections.Generic;

public class NetGame : MonoBehaviour
{
    public Game game;

    private static NetGame instance;

    #region 变量
    public const string SETPLAYERINFO = "[SPI]";

    /// <summary>
    /// Per-frame snapshot message; its payload is a SYNCPlayerInfo. A client sends it to the
    /// server, which applies it and relays it unchanged to every other client.
    /// </summary>
    public const string ADDPLAYERINFO = "[API]";


    /// <summary>
    /// OnRead only sets canSendSPI when this message arrives.
    /// </summary>
    public const string RECEIVEPLAYERINFO = "[RPI]";
    /// <summary>
    /// Sent by clients with their SYNCPlayerInfo so the server can mark that player as loaded;
    /// repeats are ignored once the player is marked.
    /// </summary>
    public const string LOADEND = "[LoadEnd]";
    //参数：空
    public const string STARTGAME = "[StartGame]";
    //参数：序号
    public const string CLIENTDISCONNECT = "[ClientDisconnect]";

    /// <summary>
    /// REGAME, RESTARTGAME, QUITGAME and WIN are handled in OnRead; the server and the client call
    /// different Game methods for each.
    /// </summary>
    public const string REGAME = "[ReGame]";

    public const string QUITGAME = "[QuitGame]";

    public const string RESTARTGAME = "[RestartGame]";

    public const string PLAYERDEATH = "[PlayerDeath]";

    public const string PLAYEREVIVE = "[PlayerRevive]";
    /// <summary>
    /// Payload is the winning player's ID.
    /// </summary>
    public const string WIN = "[Win]";

    public const string OVER = "[Over]";


    private float syncPlayerInfoTime_;
    private float syncPlayerInfoTime = 0.1f;

    /// <summary>
    /// Reused for every send; this works because NetManager turns the message into bytes during the
    /// send call.
    /// </summary>
    private NetMessage nm = new NetMessage();


    /// <summary>
    /// Time accumulated toward the next LOADEND resend; the field below is the resend interval.
    /// </summary>
    private float startGameDetectionTime_;
    private float startGameDetectionTime = 0.2f;

    private float updateGameCameraTime_;
    private float updateGameCameraTime = 1.0f;
    #endregion


    /// <summary>
    /// Snapshots received since the last FixedUpdate. OnRead fills it on the main thread through
    /// NetManager's callback queue, and UpdateSYNCPlayerInfo_List drains it.
    /// </summary>
    private List<SYNCPlayerInfo> spiList = new List<SYNCPlayerInfo>();
    private List<SYNCPlayerInfo[]> spisList = new List<SYNCPlayerInfo[]>();
    private SYNCPlayerInfo[] spis;
    /// <summary>
    /// The local player's outgoing snapshot, overwritten and resent every frame after the start.
    /// </summary>
    private SYNCPlayerInfo spi = new SYNCPlayerInfo();
    private bool canSendSPI = true;

    /// <summary>
    /// Set for each applied snapshot just before SYNCUnitRECAction reads it; true while the remote
    /// input is the Revive key, which stops the snapshot's death flag from killing or reviving the
    /// unit.
    /// </summary>
    private bool isInputDeathOrReviveKey;

    /// <summary>
    /// Returns null while the game is quitting, otherwise creates the component on first use.
    /// Unlike NetManager's object, this one is not marked DontDestroyOnLoad.
    /// </summary>
    public static NetGame GetInstance()
    {
        if (GameManager.IsQuit)
        {
            return null;
        }
        if (instance == null)
        {
            instance = new GameObject("NetGame").AddComponent<NetGame>();
        }
        return instance;
    }
    /// <summary>
    /// Needs the local player to exist already, because its ID becomes spi.index. On the server the
    /// host counts itself as loaded at once, so a one-player session starts inside this call.
    /// </summary>
    public void SetGame(Game game)
    {
        this.game = game;
       spi.ura = new UnitRECAction();
        spi.index = Player.GetLocalPlayer().GetPlayerID();


        if (NetManager.GetInstance().IsServer)
        {
            StartGameDetection(spi);
        }

        // Only the server subscribes OnClientDisconnect; a client instead treats any disconnect as
        // losing the host.
        NetManager.GetInstance().De_Read += this.OnRead;
        if (NetManager.GetInstance().IsServer)
        {
            NetManager.GetInstance().De_Disconnect += OnClientDisconnect;
        }
        else
        {
            NetManager.GetInstance().De_Disconnect += OnServerDisconnect;
        }
    }

    /// <summary>
    /// Before the start, only clients act: they keep resending LOADEND until STARTGAME arrives,
    /// because the server waits for every player.
    /// </summary>
    private void LateUpdate()
    {

        if (game == null)
        {
            return;
        }
        if (!game.IsStart)
        {
            if (NetManager.GetInstance().IsClient)
            {
              startGameDetectionTime_ +=  Time.deltaTime;
                if(startGameDetectionTime_ >= startGameDetectionTime)
                {
                    startGameDetectionTime_ = 0;
                    nm.type = LOADEND;
                    nm.data = spi;
                    NetManager.GetInstance().SendToServer(nm);
                }
            }
            return;
        }


            // Snapshots are sent only when the local player and its input component exist.
            if (Player.GetLocalPlayer() != null && Player.GetLocalPlayer().GetPlayerInput() != null)
            {
                spi.ii = Player.GetLocalPlayer().GetPlayerInput().GetInputInfo();
                if(spi.ii != null)
            {
                // Axis flags and vd are blanked before sending, so receivers get no axis input
                // from the snapshot; the unit's position travels in ura instead.
                spi.ii.isInputAxis = false;
                spi.ii.isInputAxisIC = false;
                spi.ii.vd = null;
            }
                spi.ura.Set(Player.GetLocalPlayer().uc.GetUnit(0));
                SendSYNCPlayerInfo();


            }
    }

    /// <summary>
    /// The server broadcasts to all clients directly, while a client sends to the server, which
    /// relays to the others through OnRead.
    /// </summary>
    private void SendSYNCPlayerInfo()
    {
        if (NetManager.GetInstance().IsServer)
        {
            nm.type = ADDPLAYERINFO;
            nm.data = spi;
            NetManager.GetInstance().SendAll(nm);
        }
        else if (NetManager.GetInstance().IsClient)
        {
            nm.type = ADDPLAYERINFO;
            nm.data = spi;
            NetManager.GetInstance().SendToServer(nm);
        }
    }
    /// <summary>
    /// Applies queued snapshots at the physics step in arrival order, so a later snapshot for the
    /// same player overwrites an earlier one.
    /// </summary>
    private void FixedUpdate()
    {
        if (game == null)
        {
            return;
        }
        if(spiList.Count > 0)
        {
            UpdateSYNCPlayerInfo_List();
        }

    }

    /// <summary>
    /// Server side: a socket with no matching player is ignored; otherwise the remaining clients
    /// get the player's ID and the player is removed locally.
    /// </summary>
    private void OnClientDisconnect(NetCallbackInfo nci)
    {
        Player p = PlayerManager.GetPlayer_Net(nci.sk);
        if (p != null)
        {
            NetManager.GetInstance().SendAll(NetMessage.Create(
                CLIENTDISCONNECT, p.GetPlayerID()));

            OnClientDisconnect_(p);
        }

    }
    /// <summary>
    /// Shared by the server's disconnect handler and the clients' CLIENTDISCONNECT message, so
    /// every peer removes the player the same way.
    /// </summary>
    private void OnClientDisconnect_(Player p)
    {
        if (p != null)
        {
            PlayerManager.Remove(p);
            PlayerManager.SetGamePlayerInfoArray();
            game.RemovePlayerUnit(p);
        }
    }
    /// <summary>
    /// Client side: closing NetManager destroys its object, and the match quits only after the user
    /// closes the info box.
    /// </summary>
    private void OnServerDisconnect(NetCallbackInfo nci)
    {
        NetManager.GetInstance().Close();

        UI_InfoBox ib = UI_InfoBox.Create("连接中断！", "与主机玩家连接中断！");
        ib.E_OnClose += this.OnServerDisconnect_;
    }
    private void OnServerDisconnect_()
    {
        Game.Quit();

    }


    public void SetSYNCPlayerInfo(SYNCPlayerInfo spi)
    {
        if(spi == null)
        {
            return;
        }
        spiList.Add(spi);
    }

    /// <summary>
    /// Runs only on the server, from SetGame and from LOADEND. Example: with 3 players and 2
    /// loaded, the status list is shown; the third LOADEND makes the count 3 &gt;= 3, so STARTGAME
    /// is broadcast and the server starts too.
    /// </summary>
    private void StartGameDetection(SYNCPlayerInfo spi)
    {
        if (spi == null)
        {
            return;
        }

        Player p = spi.GetPlayer();
        if (p == null)
        {
            return;
        }
        // A repeated LOADEND from an already-loaded player stops here, which makes the clients'
        // periodic resends harmless.
        if (p.isLoadEnd)
        {
            return;
        }
        p.isLoadEnd = true;


        string info = string.Empty;
        int loadEndCount = 0;
        for (int i = 0; i < PlayerManager.GetInstance().list.Count; i++)
        {
            if (PlayerManager.GetInstance().list[i].isLoadEnd)
            {
                info += "\n" + PlayerManager.GetInstance().list[i].GetPlayerName() + "：<color=green>加载完成！</color>";
                loadEndCount++;
            }
            else
            {
                info += "\n" + PlayerManager.GetInstance().list[i].GetPlayerName() + "：等待加载！";
            }
        }
        Debug.Log(loadEndCount + "___" + PlayerManager.GetInstance().list.Count);
        if (loadEndCount>= PlayerManager.GetInstance().list.Count)
        {
            nm.type = STARTGAME;
            nm.data = null;
            NetManager.GetInstance().SendAll(nm);

            game.GameStart_();
        }
        else
        {
            UI_InfoPanel.ClearAndAddInfo_Net(info);
        }
    }

    /// <summary>
    /// Runs on the main thread, because NetManager only queues messages from its reader threads and
    /// runs them in Update.
    /// </summary>
    private void OnRead(NetCallbackInfo nci)
    {
        if (nci.type == ADDPLAYERINFO)
        {
            SYNCPlayerInfo spi = nci.GetData<SYNCPlayerInfo>();
            if (spi != null)
            {
                SetSYNCPlayerInfo(spi);
            }
            if (NetManager.GetInstance().IsServer)
            {
                // The sender's own socket is excluded, so a client never receives its own snapshot
                // back.
                NetManager.GetInstance().SendAll(NetMessage.Create(
                    nci.type, nci.data), nci.sk);
            }

        }
        else if (nci.type == LOADEND)
        {
            SYNCPlayerInfo spi = nci.GetData<SYNCPlayerInfo>();
            if (spi != null)
            {
                StartGameDetection(spi);
            }
        }
        else if (nci.type == RECEIVEPLAYERINFO)
        {
            canSendSPI = true;
        }
        else if (nci.type == STARTGAME)
        {
            game.GameStart_();
        }
        else if (nci.type == CLIENTDISCONNECT)
        {
            // GetInt returns 0 for missing or unparsable data, so such a message looks up player
            // ID 0.
            OnClientDisconnect_(PlayerManager.GetPlayer_ID(nci.GetInt()));
        }
        else if(nci.type == REGAME)
        {
            if (NetManager.GetInstance().IsServer)
            {
                Game.ReGame();
            }
            else if (NetManager.GetInstance().IsClient)
            {
                Game.ReGame_Run();
            }
        }
        else if (nci.type == RESTARTGAME)
        {
            if (NetManager.GetInstance().IsServer)
            {
                Game.Restart();
            }
            else if (NetManager.GetInstance().IsClient)
            {
                Game.Restart_Run();
            }
        }
        else if(nci.type == QUITGAME)
        {
            if(NetManager.GetInstance().IsServer)
            {
                Game.Quit();
            }
            else 
            {
                // isServerQuit is true only while this Game.Quit call runs.
                Game.isServerQuit = true;
                Game.Quit();
                Game.isServerQuit = false;
            }
        }
        else if(nci.type == WIN)
        {
            // Both sides record the winner first; then the server and the client take different
            // paths.
            Game.winPlayer = PlayerManager.GetPlayer_ID(nci.GetInt());

            if (NetManager.GetInstance().IsServer)
            {
                Game.Win_Net(Game.winPlayer);
            }
            else if (NetManager.GetInstance().IsClient)
            {
                Game.Win_Run();
            }
        }
       
    }


    private void UpdateSYNCPlayerInfo_List()
    {
        for(int i=0;i< spiList.Count;i++)
        {
            Player p = spiList[i].GetPlayer();
            UpdateSYNCPlayerInfo_(p, spiList[i]);
        }
        spiList.Clear();
    }
    private void UpdateSYNCPlayerInfo_Array()
    {
        for (int i = 0; i < spisList.Count; i++)
        {
            spis = spisList[i];
            if (spis != null)
            {
                for (int c = 0; c < spis.Length; c++)
                {
                    Player p = spis[c].GetPlayer();
                    UpdateSYNCPlayerInfo_(p, spis[c]);
                }
            }
          
            
        }
        spisList.Clear();
    }

    /// <summary>
    /// Echoes of the local player's own state are ignored, and only unit 0 is updated. Input is
    /// applied even when the player has no unit 0.
    /// </summary>
    private void UpdateSYNCPlayerInfo_(Player player, SYNCPlayerInfo spi)
    {
        if(spi == null)
        {
            return;
        }
        if (player != null)
        {
            if (player.IsLocalPlayer)
            {
                return;
            }
            Unit u = player.uc.GetUnit(0);
            if(u!=null)
            {
                if (spi.ii != null && spi.ii.ck == ControlKey.Revive)
                {
                    isInputDeathOrReviveKey = true;
                }
                else
                {
                    isInputDeathOrReviveKey = false;
                }
                SYNCUnitRECAction(u,spi.ura);
            }
            if (spi.ii != null)
            {
                player.GetPlayerInput().SetInput(spi.ii);
            }
        }
       

    }
    /// <summary>
    /// Each part of ura is applied only when present. Unless the Revive key is held, the unit is
    /// killed or revived to match ura.isDeath, and nothing happens if the unit is already in that
    /// state.
    /// </summary>
    private void SYNCUnitRECAction(Unit unit, UnitRECAction ura)
    {
        if (unit == null ||ura==null)
        {
            return;
        }
        if (ura.pos != null)
        {
            unit.SetPos(ura.pos.ToVector2(),0);
        }
        if (ura.scale != null)
        {
            unit.SetScale(ura.scale.ToVector2());
        }
        if (ura.rotate != null)
        {
            unit.SetRotate_EulerAngles(ura.rotate.ToVector2());
        }
        if(ura.ani!=null && unit.ua != null)
        {
            unit.ua.Play(ura.ani,false);
        }
        if(ura.levelID != null)
        {
            unit.SetLevel(LevelManager.GetLevel(ura.levelID));
        }
        if (!isInputDeathOrReviveKey)
        {
            if (ura.isDeath)
            {
                if (!unit.IsDeath())
                {
                    unit.Kill();
                }
            }
            else
            {
                if (unit.IsDeath())
                {
                    unit.Revive();
                }
            }
        }
    }

    /// <summary>
    /// The flag travels to other peers with the next snapshot sent from LateUpdate.
    /// </summary>
    public void OnPlayerDeath()
    {
        spi.ura.isDeath = true;
    }
    public void OnPlayerRevive()
    {
        spi.ura.isDeath = false;
    }


    /// <summary>
    /// Payload of ADDPLAYERINFO and LOADEND: the player ID, input info and unit 0 state. GetPlayer
    /// returns whatever Player.GetPlayer_ID gives for that ID.
    /// </summary>
    public class SYNCPlayerInfo
    {
        public int index;
        public PlayerInput.InputInfo ii;
        public UnitRECAction ura;


        public Player GetPlayer()
        {
            return Player.GetPlayer_ID(index);
        }
    }
}


/// <summary>
/// Envelope sent over the network: a type tag plus any payload, serialized by ToJson.
/// </summary>
public class NetMessage
{
    public string type;
    public object data;

    public string ToJson()
    {
        return XJson.ToJson(this, true);
    }
    /// <summary>
    /// Create fills and returns this one shared instance, so each result must be sent before Create
    /// is called again.
    /// </summary>
    private static NetMessage nm = new NetMessage();
    public static NetMessage Create(string type, object data = null)
    {
        nm.type = type;
        nm.data = data;
        return nm;
    }
}
/// <summary>
/// One queued network event: the delegate captured when it was queued, success flag, error text,
/// source socket and the message's type and data.
/// </summary>
public class NetCallbackInfo
{
    public NetManager.D_NetCallbackInfo callback;
    public bool be;
    public string error;
    public Socket sk;
    public string type;
    public object data;

    public Socket mySK
    {
        get
        {
            return NetManager.GetInstance().GetSocket();
        }
    }

    /// <summary>
    /// Converts data through its ToString form, so that string must be JSON for T; missing data
    /// gives default(T).
    /// </summary>
    public T GetData<T>()
    {
        if (data == null)
        {
            return default(T);
        }
        return JsonConvert.DeserializeObject<T>(data.ToString());
    }
    /// <summary>
    /// Returns 0 both for missing data and for parse failures, the latter with a log line.
    /// </summary>
    public int GetInt()
    {
        if (data == null)
        {
            return 0;
        }
        try
        {
            return int.Parse(data.ToString());
        }
        catch (Exception)
        {
            Debug.Log("NetCallbackInfo：转化Int失败！\n" + data);
            return 0;
        }
    }
    public string GetString()
    {
        if (data == null)
        {
            return null;
        }
        return data.ToString();
    }
    /// <summary>
    /// Replies only to the socket the event came from; does nothing when there is none.
    /// </summary>
    public void Send(NetMessage nm)
    {
        Debug.Log(sk);
        if (sk != null)
        {
            NetManager.GetInstance().Send(sk, nm);
        }
    }

    public void SendAll(NetMessage nm)
    {
        NetManager.GetInstance().SendAll(nm);
    }

    public void RunCallback()
    {
        if (callback != null)
            callback(this);
    }
}
