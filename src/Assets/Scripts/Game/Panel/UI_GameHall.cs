/*
 * Runs the game-hall screen, where a game file and a play mode are chosen and then started, either
 * locally or as a LAN host or client. A chosen GameInfo goes through SelectGameFileEnd into the
 * info panel and the mode dropdown. StartGame then resolves the file, downloading a server copy
 * into a cache if needed, builds GameData and hands off to StartGame_, which loads the game scene
 * and fills Game.gli. In network play the host pushes the file, mode, roster and start command as
 * tagged NetMessages, and OnRead dispatches them on every peer. A background thread answers UDP
 * discovery probes. Static fields keep the last game, mode and roster while the hall is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class UI_GameHall : MonoBehaviour
{
    public UI_PlayerInfoPanel pip;
    public UI_GameInfo_External gie;
    public Button startGameButton;
    public Button selectGameButton;
    public Dropdown gameModeDD;



    /// <summary>
    /// Currently selected game. Null means nothing is chosen, and in that case the start button
    /// stays hidden.
    /// </summary>
    GameInfo gi = null;
    /// <summary>
    /// Static, so the caption captured by the last StartGame outlives this object and Awake can
    /// reselect it.
    /// </summary>
    static string lastSelectGameMode;
    /// <summary>
    /// These texts double as mode identifiers. StartGame_ compares the dropdown caption against
    /// them to pick a GameMode, and the host sends the caption text itself in SETGAMEMODE.
    /// </summary>
    public const string GAMEMODE_N = "暂无";
    public const string GAMEMODE_D = "常规模式";
    public const string GAMEMODE_C = "竞速模式";
    public const string GAMEMODE_P = "录像回放";

    /// <summary>
    /// Roster captured in StartGame. OnEnable refills the player panel from it, and network
    /// sessions set it to null so the next hall starts empty.
    /// </summary>
    static PlayerInfo[] pis;

    static GameInfo lastSelectGameInfo = null;

    UI_GameFielSelectPanel gfsp = null;


    /// <summary>
    /// User IDs picked for playback. StartGame treats null as the cue to ask for them first.
    /// </summary>
    private string[] uRecArray = null;

    void Awake()
    {
        startGameButton.gameObject.SetActive(false);

        gameModeDD.onValueChanged.AddListener(OnSelectGameMode);

        // Fills the single placeholder option. isNet is still false here, so the client guard in
        // SetGameModeDD does not skip it.
        SetGameModeDD(null);

        // Restores the game used in the previous start and puts focus on the select-game button.
        if (lastSelectGameInfo != null)
        {
            SelectGameFileEnd(lastSelectGameInfo);
            UI_NodeManager uiNodeMgr = gie.GetComponent<UI_NodeManager>();
            if (uiNodeMgr != null)
            {
                uiNodeMgr.SetCurrentNode(selectGameButton.GetComponentInParent<UI_Node>(), false);
            }
        }

        if(lastSelectGameMode != null)
        {
            // Matching is by option text, so the old mode is reselected only if SelectGameFileEnd
            // above rebuilt an option with that text.
            for (int i = 0, count = gameModeDD.options.Count; i < count; i++)
            {
                if (gameModeDD.options[i].text == lastSelectGameMode)
                {
                    gameModeDD.value = i;
                    gameModeDD.captionText.text = lastSelectGameMode;
                }
            }
        }

        // Closing from the node manager only deactivates the object; OnDisable does the network
        // teardown.
        GetComponentInChildren<UI_NodeManager>().E_OnClose += Close;
    }


    public void SelectGameFile()
    {
        // The selector calls SelectGameFileEnd_Callback on a pick; the cancel event is hooked
        // separately.
        gfsp = UI_GameFielSelectPanel.Create(SelectGameFileEnd_Callback);
        gfsp.E_OnClickCancelButton += OnCanacelSelectGameFile;
    }

    private void OnCanacelSelectGameFile()
    {
        // A client that cancels re-runs CheckError, so its selection falls back to the host's
        // file.
        if(isNet && !isHost)
        {
            CheckError();
        }
    }

    public void SelectGameFileEnd_Callback(GameInfo gi)
    {
        // Only the host may choose a game. A client's pick is discarded, and CheckError restores
        // the host's file instead.
        if(isNet && !isHost)
        {
            CheckError();
            UI_InfoBox.Create("无法选择游戏！", "只有主机才能选择游戏！");
            return;
        }

        SelectGameFileEnd(gi);

        UI_NodeManager uiNodeMgr = gie.GetComponent<UI_NodeManager>();
        if (uiNodeMgr != null)
        {
            uiNodeMgr.SetCurrentNode(startGameButton.GetComponent<UI_Node>(), false);
        }
    }


    /// <summary>
    /// Shared entry for applying a selection, used by the selector callback, by the restore in
    /// Awake and by CheckError on clients. Passing null resets the start button, the info panel and
    /// the dropdown to the empty state. Only the host broadcasts the result.
    /// </summary>
    public void SelectGameFileEnd(GameInfo gi)
    {
        this.gi = gi;

        if (gfsp != null)
        {
            // Closes the selector if one was opened by SelectGameFile.
            gfsp.Close();
        }

        if (gi == null)
        {
            startGameButton.gameObject.SetActive(false);
            gie.Set(null);

            SetGameModeDD(null);
            return;
        }

        startGameButton.gameObject.SetActive(true);
        SetGameModeDD(gi);
        gie.Set(gi);

        if (isHost)
        {
            SendSetGameFileMessage();
        }
    }


    /// <summary>
    /// Clients return at once because their dropdown is driven by SETGAMEMODE from the host. With a
    /// game whose gad is null the list is left empty, and the caption is not updated.
    /// </summary>
    private void SetGameModeDD(GameInfo gi)
    {
        if (isNet && !isHost) return;

        gameModeDD.ClearOptions();
        if (gi == null)
        {
            Dropdown.OptionData newOptionData = new Dropdown.OptionData();
            newOptionData.text = GAMEMODE_N;
            gameModeDD.options.Add(newOptionData);
        }
        else if (gi.gad != null)
        {
            gameModeDD.gameObject.SetActive(true);

            Dropdown.OptionData newOptionData = new Dropdown.OptionData();
            newOptionData.text = GAMEMODE_D;
            gameModeDD.options.Add(newOptionData);

            newOptionData = new Dropdown.OptionData();
            newOptionData.text = GAMEMODE_C;
            gameModeDD.options.Add(newOptionData);

            newOptionData = new Dropdown.OptionData();
            newOptionData.text = GAMEMODE_P;
            gameModeDD.options.Add(newOptionData);
        }

        if(gameModeDD.options.Count > 0)
        {
            // Keeps the index valid after the list shrinks. For example, value 2 with only the
            // placeholder option (count 1) resets to 0, giving that option's text as the caption.
            if(gameModeDD.value >= gameModeDD.options.Count)
            {
                gameModeDD.value = 0;
            }
            gameModeDD.captionText.text = gameModeDD.options[gameModeDD.value].text;
        }
    }

    void OnSelectGameMode(int value)
    {
        // The host mirrors every mode change to the clients.
        if (isHost)
        {
            SendSetGameModeMessage();
        }
    }



    /// <summary>
    /// Runs after the server copy is downloaded and re-enters StartGame, so the cache check now
    /// finds the file.
    /// </summary>
    void DownGameEnd(UI_ServerDownPanel sdp)
    {
        StartGame();
    }


    public void SelectUREC()
    {
        // Fetches the ranking list for the selected game; GetRLEnd shows it for choosing users.
        RankingList.GetRankingList(gi.gid, GetRLEnd, RankingListIdx.UREC);
    }

    void GetRLEnd(JsonTI jti)
    {
        UI_RankingList urec = UI_RankingList.Create(null, jti.rl, true);
        urec.E_OnSelect += OnSelectURECEnd;
    }

    /// <summary>
    /// Collects the chosen entries' user IDs into uRecArray and then re-enters StartGame, which
    /// this time passes the playback check.
    /// </summary>
    void OnSelectURECEnd(List<UI_RankingListInfo> list)
    {
        Debug.Log(list != null ? list.Count : 0);
        if(list != null)
        {
            uRecArray = new string[list.Count];
            for (int i = 0;  i < list.Count; i++)
            {
                uRecArray[i] = list[i].GetUserID();
            }
        }
        StartGame();
    }


    /// <summary>
    /// Can be entered from the start button, from a client receiving STARTGAME, from the download
    /// callback and from the playback user selection. Each re-entry repeats the earlier checks.
    /// </summary>
    public void StartGame()
    {
        // The caption, not the dropdown index, decides the mode from here on. This matters on
        // clients, where only the caption is updated.
        lastSelectGameMode = gameModeDD.captionText.text;
        Debug.Log(lastSelectGameMode);

        if(uRecArray == null && lastSelectGameMode == GAMEMODE_P)
        {
            SelectUREC();
            return;
        }

        // isLoadGameScene stops a second scene load once StartGame_ has begun one.
        if (gi == null || gi.gid == null || isLoadGameScene)
        {
            return;
        }


        // A server-only game is played from one fixed cache file inside Data.ServerDownloadPath,
        // and the folder is created on first use.
        if (gi.gid.LocalPath == null && gi.gid.GetServerFullPath() != null)
        {
            string cachPath = Data.ServerDownloadPath + "/缓存游戏";
            if (!Directory.Exists(cachPath))
            {
                Directory.CreateDirectory(cachPath);
            }
            cachPath = cachPath + "/AG_缓存游戏";

            GameInfoData gid = GameEditor.GameFileToData<GameInfoData>(cachPath);
            // The cached file is reused only when it has the same id and a version that is not
            // older. For example, a cached ver 2 against a selected ver 3 triggers a download,
            // while ver 3 against ver 3 uses the cache.
            if (gid == null || gid.id != this.gi.gid.id || gid.ver < this.gi.gid.ver)
            {
                UI_ServerDownPanel sdp = UI_ServerDownPanel.Create(this.gi.gid.GetServerFullPath(), this.gi.gid.id, cachPath, DownGameEnd);
                sdp.autoClose = true;
                return;
            }
            else
            {
                this.gi.gid = gid;
                this.gi.gid.SetFileFullPath_New(cachPath);
            }
        }


        // Snapshot of the roster. The static copy lets OnEnable restore it after returning to the
        // hall.
        pis = pip.GetAllPlayerInfo();
        PlayerManager.gamePlayerInfoArray = pis;

        if (isNet && isHost)
        {
            for (int i = 0; i < pis.Length; i++)
            {
                // The host refuses to start while any player reports an error, such as one set by
                // that client's CheckError.
                if (pis[i].error != null)
                {
                    UI_InfoBox.Create("无法开始游戏！", pis[i].name + " " + pis[i].error);
                    return;
                }
            }

            // Clients receive this and run their own StartGame, so each peer loads the game
            // locally.
            SendStartGameMessage();
        }

        lastSelectGameInfo = gi;
        PlayerInfoManager.GetInstance().SavePlayerInfo();

        if (gi.gid.GetFileFullPath_New() != null)
        {
            // The newer full-path field wins. Otherwise the file is found by its separate path and
            // name.
            gd = GameData.Create(gi.gid.GetFileFullPath_New());
        }
        else
        {
            gd = GameData.Create(gi.gid.GetFilePath(), gi.gid.GetFileName());
        }

        if (gd == null) return;

        // Tells OnDisable to keep the network connection alive when the hall closes for the game
        // scene.
        isStartGame = true;
        gd.gid.IsLocatedOnTheServer = gi.gid.IsLocatedOnTheServer;

        if (!isNet)
        {
            if(lastSelectGameMode == GAMEMODE_P)
            {
                // Playback skips the archive step.
                StartGame_();
            }
            else if (gd.Gatd.useGameArchive)
            {
                // The archive UI calls StartGame_Callback with the chosen slot index.
                UI_GameArchive uiGa = UI_GameArchive.Create(gd, StartGame_Callback);
                gd.gameArchiveDataArray = uiGa.gaad;
            }
            else
            {
                // 发挥游戏存档的功能作为存取游戏数据文件
                GameArchiveArrayData gaad = GameArchiveArray.Load(GameData.GetInstance());
                // Without saved archives a fresh array is created, so the game always has archive
                // storage.
                if (gaad == null)
                {
                    gaad = GameArchiveArrayData.Create();
                }
                gd.gameArchiveDataArray = gaad;

                // Slot 0 is used implicitly when the game does not offer archive selection.
                StartGame_Callback(0);
            }
        }
        else
        {
            // Network games skip the archive step entirely.
            StartGame_();
        }
    }

    GameData gd;
    bool isLoadGameScene;
    /// <summary>
    /// Requests the game scene once and records the load mode, game mode and playback users in
    /// Game.gli. A caption matching none of the three mode constants leaves gameMode unchanged.
    /// </summary>
    void StartGame_()
    {
        if (gi != null && gi.gid != null && !isLoadGameScene)
        {
            isLoadGameScene = true;
            Scene.LoadGameScene(gi.gid.GetFileName());
            if (isNet)
            {
                Game.gli.loadMode = GameLoadInfo.GameLoadMode.Custom_Net;
            }
            else
            {
                Game.gli.loadMode = GameLoadInfo.GameLoadMode.Custom;
            }

            if(lastSelectGameMode == GAMEMODE_D)
            {
                Game.gli.gameMode = GameMode.None;
            }
            else if (lastSelectGameMode == GAMEMODE_C)
            {
                Game.gli.gameMode = GameMode.Competitive;
            }
            else if(lastSelectGameMode == GAMEMODE_P)
            {
                Game.gli.gameMode = GameMode.Playback;
            }

            Game.gli.uRecArray = uRecArray;
        }
    }

    void StartGame_Callback(int gameArchiveIndex)
    {
        // Stores the chosen archive slot on the GameData before the scene load.
        gd.gameArchiveIndex = gameArchiveIndex;
        StartGame_();
    }


    public void Open()
    {
        gameObject.SetActive(true);
        // Refreshes slot 0's name from the logged-in user each time the hall opens.
        SetDefPlayerInfo();
    }

    public void Close()
    {
        // Deactivation triggers OnDisable, which decides whether the network connection is kept.
        gameObject.SetActive(false);
    }



    private bool isNet;
    private bool isHost;


    /// <summary>
    /// Clients can see the mode and the start button but cannot use them.
    /// </summary>
    private void SetNet(bool isHost)
    {
        isNet = true;
        this.isHost = isHost;

        if (!isHost)
        {
            gameModeDD.interactable = false;
            startGameButton.interactable = false;
        }


    }

    Socket receiveSocekt;
    GameHallInfo ghi;

    /// <summary>
    /// Hosts a network game. It builds the GameHallInfo that discovery replies send, registers
    /// host-side network callbacks and starts the UDP listener thread.
    /// </summary>
    public void Open_Net()
    {
        PlayerInfoManager.GetInstance().Clear();
        // Cleared before Open, so OnEnable does not refill the panel with a previous roster.
        pis = null;

        PlayerInfo pi = GetNetPlayerInfo();
        ghi = new GameHallInfo();
        ghi.name = pi.name + " 的游戏";
        ghi.ip = GetLocalIP();

        // GetLocalIP returns an empty string on failure, which aborts hosting here.
        if (ghi.ip == null || ghi.ip.Length <= 0)
        {
            UI_InfoBox.Create("无法创建游戏！", "解析IP地址失败！");
            return;
        }
        pi.isHost = true;

        SetNet(true);
        pip.SetNet(true);
        pip.SetIP(ghi.ip);
        // Open triggers OnEnable, which resets isClose to false before the listener thread starts
        // and begins checking it.
        Open();

        NetManager nm = NetManager.GetInstance();
        nm.InitCallback();
        nm.De_ClientConnection = OnClientConnection;
        nm.De_Disconnect = OnClientDisconnect;
        nm.De_Read = OnRead;

        Thread receiveThread = new Thread(ReceiveBroadcast);
        receiveThread.Start();
    }

    /// <summary>
    /// Joins as a client. It sends this player's info to the host, whose OnRead handles
    /// ADDPLAYERINFO by adding the player and replying with the roster, the game file and the mode.
    /// </summary>
    public void Join_Net()
    {
        PlayerInfo pi = GetNetPlayerInfo();

        SetNet(false);
        pip.SetNet(false);
        Open();

        NetManager nm = NetManager.GetInstance();
        nm.InitCallback();
        nm.De_Disconnect = OnServerDisconnect;
        nm.De_Read = OnRead;

        NetMessage nmsg = NetMessage.Create(ADDPLAYERINFO, pi);
        nm.SendToServer(nmsg);
    }

    private PlayerInfo SetDefPlayerInfo()
    {
        // Slot 0 is the local player. Its name is replaced only when a user is logged in.
        PlayerInfo pi = PlayerInfoManager.GetInstance().Get(0);
        if (User.GetUserInfo() != null)
        {
            pi.name = User.GetUserInfo().name;
        }
        return pi;
    }

    private PlayerInfo GetNetPlayerInfo()
    {
        PlayerInfo pi = SetDefPlayerInfo();
        pi.isNet = true;
        // The host maps the sender's socket to this id in OnRead, and later updates are matched
        // against it.
        pi.soketID = NetManager.GetInstance().GetNetID();

        return pi;
    }

    private void OnEnable()
    {
        isClose = false;
        isStartGame = false;

        // Refills the panel with the roster saved at the last StartGame.
        if(pis != null)
        {
            pip.Clear();
            for (int i = 0; i < pis.Length; i++)
            {
                pip.Add(pis[i]);
            }
        }
    }

    private void OnDisable()
    {
        // Closing the socket also unblocks the listener thread's ReceiveFrom, which then exits
        // through its catch.
        if(receiveSocekt != null)
        {
            receiveSocekt.Close();
        }

        isClose = true;

        // Going into the game keeps the connection and only drops this hall's callbacks. Any other
        // close shuts the network down.
        if (isStartGame)
        {
            NetManager.GetInstance().InitCallback();
        }
        else
        {
            NetManager.GetInstance().Close();
        }

        if (isNet)
        {
            PlayerInfoManager.GetInstance().Clear();
            pis = null;
        }

        // Resets to local mode so the next Open starts clean.
        isNet = false;
        isHost = false;
        hostFileName = null;

        gameModeDD.interactable = true;
        startGameButton.interactable = true;
    }

    /// <summary>
    /// Static and shared with the listener thread, which polls isClose to stop.
    /// </summary>
    private static bool isClose;
    private static bool isStartGame;

    public class GameHallInfo
    {
        public string name;
        public string ip;
    }

    /// <summary>
    /// Message type tags that OnRead compares against nci.type.
    /// </summary>
    public const string SETPLAYERINFOARRAY = "[SetPlayerInfoArray]";
    public const string SETGAMEMODE = "[SetGameMode]";

    public const string REJOIN = "[ReJoin]";
    public const string OKJOIN = "[OKJoin]";

    public const string SETGAMEFILE = "[SetGameFile]";
    public const string ADDPLAYERINFO = "[AddPlayerInfo]";
    public const string UPDATEPLAYERINFO = "[UpdatePlayerInfo]";
    public const string STARTGAME = "[StartGame_GameHall]";
    public const string GETPLAYERINFO = "[GetPlayerInfo]";
    public const string RemovePLAYERINFO = "[RemovePlayerInfo]";

    /// <summary>
    /// Runs on its own thread and replies to discovery datagrams received on UDP port 6000. Because
    /// ReceiveFrom blocks, isClose is checked only after a datagram arrives.
    /// </summary>
    public void ReceiveBroadcast()
    {
        try
        {
            receiveSocekt = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            IPEndPoint iep = new IPEndPoint(IPAddress.Any, 6000);
            EndPoint ep = iep;

            receiveSocekt.Bind(iep);

            byte[] bytes = new byte[1024];

            while (true)
            {
                if (isClose)
                {
                    receiveSocekt.Close();
                    return;
                }

                int len = receiveSocekt.ReceiveFrom(bytes, ref ep);
                string message = Encoding.UTF8.GetString(bytes, 0, len);

                // Only messages that begin with "host:" are answered. The text after the first
                // colon is parsed as an IP, and the JSON of ghi is sent to that address on port
                // 6001.
                if(message.IndexOf("host:") == 0)
                {
                    string[] strs = message.Split(':');
                    if(strs.Length > 1)
                    {
                        if(strs[1] != null && strs[1].Length > 0)
                        {
                            IPAddress ip = IPAddress.Parse(strs[1]);
                            iep = new IPEndPoint(ip, 6001);

                            string json = XJson.ToJson(ghi);
                            receiveSocekt.SendTo(Encoding.UTF8.GetBytes(json), iep);
                        }
                    }
                }

            }
        }
        catch (Exception e)
        {
            // Parse, bind and socket errors all end the thread here.
            Debug.Log("接收广播失败：" + e);

            if (receiveSocekt != null)
            {
                receiveSocekt.Close();
            }
        }
    }

    #region 本机IP

    /// <summary>
    /// Returns the first IPv4 address of this machine's host entry, or an empty string when none is
    /// found or the lookup throws.
    /// </summary>
    public static string GetLocalIP()
    {
        try
        {
            string HostName = System.Net.Dns.GetHostName(); //得到主机名  
            IPHostEntry IpEntry = System.Net.Dns.GetHostEntry(HostName);
            for (int i = 0; i < IpEntry.AddressList.Length; i++)
            {
                //从IP地址列表中筛选出IPv4类型的IP地址
                //AddressFamily.InterNetwork表示此IP为IPv4,  
                //AddressFamily.InterNetworkV6表示此地址为IPv6类型  
                if (IpEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                {
                    return IpEntry.AddressList[i].ToString();
                }
            }
            return "";
        }
        catch (Exception ex)
        {
            Debug.Log("获取本机IP出错:" + ex.Message);
            return "";
        }
    }
    #endregion

    void OnClientConnection(NetCallbackInfo nci)
    {

    }

    void OnClientDisconnect(NetCallbackInfo nci)
    {
        // Host side: drops the departed player and pushes the updated roster to everyone still
        // connected.
        if(nci.sk == null) { return; }

        PlayerInfoManager.GetInstance().Remove(nci.sk);
        pip.Set(PlayerInfoManager.GetInstance().GetPlayerInfoArray());
        NetManager.GetInstance().SendAll(NetMessage.Create(SETPLAYERINFOARRAY, PlayerInfoManager.GetInstance().GetPlayerInfoArray()));
    }

    void OnServerDisconnect(NetCallbackInfo nci)
    {
        // Client side: losing the host closes the hall, and since isStartGame is false, OnDisable
        // also closes the network.
        Close();
        UI_InfoBox.Create("连接中断！", "与主机玩家连接中断！");
    }

    void SendStartGameMessage()
    {
        NetManager.GetInstance().SendAll(NetMessage.Create(STARTGAME));
    }

    void SendSetGameModeMessage()
    {
        NetManager.GetInstance().SendAll(NetMessage.Create(SETGAMEMODE, gameModeDD.captionText.text));
    }

    /// <summary>
    /// Sends only the local file name, because each client looks up its own copy by name in
    /// CheckError. The mode message is sent even when no game is selected.
    /// </summary>
    void SendSetGameFileMessage()
    {
        if (gi != null)
        {
            if (gi.gid != null)
            {
                NetManager.GetInstance().SendAll(NetMessage.Create(SETGAMEFILE, gi.gid.GetLocalFileName()));
            }
        }

        SendSetGameModeMessage();
    }

    /// <summary>
    /// The host answers REJOIN with OKJOIN in OnRead.
    /// </summary>
    public void SendJoinMessage()
    {
        NetManager.GetInstance().SendToServer(NetMessage.Create(REJOIN));
    }

    string hostFileName = null;
    /// <summary>
    /// Client side: resolves the host's file name to a local game. On a failure the client clears
    /// its selection and reports an error in its own player info. On success it selects the game
    /// and clears that error, and the host's StartGame checks this error.
    /// </summary>
    void CheckError()
    {
        string path = IO.GetSameGameFilePath(hostFileName);
        if (path == null)
        {
            PlayerInfo pi = PlayerInfoManager.GetInstance().Get_Net();
            if (pi != null)
            {
                pi.error = "没有这个游戏！";
                NetManager.GetInstance().SendToServer(NetMessage.Create(UPDATEPLAYERINFO, pi));
            }

            SelectGameFileEnd(null);
        }
        else
        {
            GameInfo gi = GameInfo.Create(path);
            if (gi.IsError())
            {
                PlayerInfo pi = PlayerInfoManager.GetInstance().Get_Net();
                if(pi != null)
                {
                    pi.error = "游戏文件不完善！";
                    NetManager.GetInstance().SendToServer(NetMessage.Create(UPDATEPLAYERINFO, pi));
                }

                SelectGameFileEnd(null);
            }
            else
            {
                SelectGameFileEnd(gi);

                PlayerInfo pi = PlayerInfoManager.GetInstance().Get_Net();
                if (pi != null)
                {
                    pi.error = null;
                    NetManager.GetInstance().SendToServer(NetMessage.Create(UPDATEPLAYERINFO, pi));
                }
            }
        }
    }


    /// <summary>
    /// Single dispatcher for every incoming NetMessage on both host and client. Which branches fire
    /// depends on who sends each tag.
    /// </summary>
    void OnRead(NetCallbackInfo nci)
    {
        if (nci.type == SETPLAYERINFOARRAY)
        {
            // This local shadows the static roster, which stays unchanged here.
            PlayerInfo[] pis = nci.GetData<PlayerInfo[]>();
            if(pis !=  null)
            {
                PlayerInfoManager.GetInstance().SetPlayerInfoArray(pis);
                pip.Set(PlayerInfoManager.GetInstance().GetPlayerInfoArray());
            }
        }
        else if (nci.type == SETGAMEMODE)
        {
            string gameMode = nci.GetString();
            if (gameModeDD.options.Count > gameModeDD.value)
            {
                // Clients never rebuild their options, so the host's mode text is written into the
                // current option when one exists, and always into the caption that StartGame
                // reads.
                gameModeDD.options[gameModeDD.value].text = gameMode;
            }
            gameModeDD.captionText.text = gameMode;
        }
        else if (nci.type == SETGAMEFILE)
        {
            hostFileName = nci.GetString();
            CheckError();
        }
        else if (nci.type == STARTGAME)
        {
            StartGame();
        }
        else if (nci.type == ADDPLAYERINFO)
        {
            PlayerInfo pi = nci.GetData<PlayerInfo>();
            if (pi != null)
            {
                // Host side: records the socket-to-id mapping before adding the player, so later
                // messages from this socket map to the new player.
                NetManager.GetInstance().AddSocketID(nci.sk, pi.soketID);
                PlayerInfoManager.GetInstance().Add(pi);
                pip.Set(PlayerInfoManager.GetInstance().GetPlayerInfoArray());
                nci.SendAll(NetMessage.Create(SETPLAYERINFOARRAY, PlayerInfoManager.GetInstance().GetPlayerInfoArray()));
            }
            // Runs even when the payload is null, so a joining client still receives the current
            // game and mode.
            SendSetGameFileMessage();
        }
        else if (nci.type == UPDATEPLAYERINFO)
        {
            PlayerInfo pi = nci.GetData<PlayerInfo>();
            if (pi != null)
            {
                // Host side: Replace swaps in the client's updated info, such as the error set by
                // CheckError, and then the roster is rebroadcast.
                PlayerInfoManager.GetInstance().Replace(pi);
                pip.Set(PlayerInfoManager.GetInstance().GetPlayerInfoArray());
                nci.SendAll(NetMessage.Create(SETPLAYERINFOARRAY, PlayerInfoManager.GetInstance().GetPlayerInfoArray()));
            }
        }
        else if (nci.type == REJOIN)
        {
            nci.Send(NetMessage.Create(OKJOIN));
        }
    }
}
