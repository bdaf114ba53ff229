/*
 * Local network menu for multiplayer. Creating or joining goes through NetManager callbacks and
 * then opens the game hall. Searching broadcasts this machine's address over UDP and listens on
 * port 6001 on a background thread. Replies are parsed there into a locked list, and Update drains
 * that list on the main thread to create selectable entries. Choosing an entry fills in its IP and
 * joins. Disabling the panel closes the receive socket, which stops the thread.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// 联网游戏面板（局域网）：创建游戏成为主机，或加入局域网中搜索到的、输入地址的主机游戏
/// </summary>
public class UI_Net : MonoBehaviour
{
    public InputField ipIF;          //主机地址
    public Button createButton;      //创建游戏
    public Button joinButton;        //加入游戏
    public Button searchButton;      //搜索局域网游戏
    public Button closeButton;
    public Transform grid;           //搜索到的游戏

    /// <summary>
    /// Created on first search and kept until the panel is disabled.
    /// </summary>
    private Socket receiveSocket;
    /// <summary>
    /// Written by the receive thread and drained by Update, so every access is locked.
    /// </summary>
    private List<UI_GameHall.GameHallInfo> receiveList = new List<UI_GameHall.GameHallInfo>();
    private List<UI_SelectFrame> sfList = new List<UI_SelectFrame>();

    void Awake()
    {
        createButton.onClick.AddListener(CreateGame);
        joinButton.onClick.AddListener(JoinGame);
        searchButton.onClick.AddListener(Search);
        closeButton.onClick.AddListener(Close);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        Search();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // Closing the socket makes the blocking ReceiveFrom throw, which ends the receive thread.
        if (receiveSocket != null)
        {
            receiveSocket.Close();
            receiveSocket = null;
        }
    }

    UI_GameHall GetGameHall()
    {
        return GetComponentInParent<UI_MainMenu>().gh;
    }

    #region 创建游戏
    public void CreateGame()
    {
        NetManager nm = NetManager.GetInstance();
        nm.Init();
        nm.De_OpenServer = OnOpenServer;
        nm.OpenServer();
    }

    void OnOpenServer(NetCallbackInfo nci)
    {
        if (!nci.be)
        {
            UI_InfoBox.Create("创建游戏失败！", nci.error);
            return;
        }
        Close();
        GetGameHall().Open_Net();
    }
    #endregion

    #region 加入游戏
    public void JoinGame()
    {
        // An empty address is rejected before NetManager is touched.
        if (ipIF.text == null || ipIF.text.Length <= 0)
        {
            UI_InfoBox.Create("无法加入游戏！", "请输入或选择主机的IP地址！");
            return;
        }
        NetManager nm = NetManager.GetInstance();
        nm.Init();
        nm.De_ConnectionServer = OnConnectServer;
        nm.ConnectServer(ipIF.text);
    }

    void OnConnectServer(NetCallbackInfo nci)
    {
        if (!nci.be)
        {
            UI_InfoBox.Create("加入游戏失败！", "无法连接主机 " + ipIF.text + "\n" + nci.error);
            return;
        }
        Close();
        GetGameHall().Join_Net();
    }
    #endregion

    #region 搜索局域网游戏
    /// <summary>
    /// 广播 "host:本机IP" 到端口6000，主机的游戏大厅把游戏信息回复到本机的端口6001
    /// </summary>
    public void Search()
    {
        for (int i = 0; i < sfList.Count; i++)
        {
            Destroy(sfList[i].gameObject);
        }
        sfList.Clear();

        try
        {
            // Only one receiving socket and thread exist at a time; later searches just broadcast
            // again.
            if (receiveSocket == null)
            {
                receiveSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // ReuseAddress lets the bind on 6001 succeed when something else on this machine
                // is bound to that port too.
                receiveSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                receiveSocket.Bind(new IPEndPoint(IPAddress.Any, 6001));
                // Background thread, so it does not keep the process alive on exit.
                Thread thread = new Thread(Receive);
                thread.IsBackground = true;
                thread.Start(receiveSocket);
            }

            Socket sk = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            sk.EnableBroadcast = true;
            // Sends the text "host:" followed by the local IP to every host on the local subnet at
            // port 6000.
            sk.SendTo(Encoding.UTF8.GetBytes("host:" + UI_GameHall.GetLocalIP()), new IPEndPoint(IPAddress.Broadcast, 6000));
            sk.Close();
        }
        catch (Exception e)
        {
            Debug.Log("搜索局域网游戏失败：" + e.Message);
        }
    }

    void Receive(object obj)
    {
        Socket sk = (Socket)obj;
        // Replies longer than 1024 bytes do not fit in this buffer.
        byte[] bytes = new byte[1024];
        EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
        try
        {
            while (true)
            {
                int len = sk.ReceiveFrom(bytes, ref ep);
                UI_GameHall.GameHallInfo ghi = XJson.ToObject<UI_GameHall.GameHallInfo>(Encoding.UTF8.GetString(bytes, 0, len));
                // Only the parsed info is added here; Unity objects are created later on the main
                // thread.
                lock (receiveList)
                {
                    receiveList.Add(ghi);
                }
            }
        }
        catch (Exception e)
        {
            // Also reached when the socket is closed, which stops the search.
            Debug.Log("停止搜索局域网游戏：" + e.Message);
        }
    }

    void Update()
    {
        lock (receiveList)
        {
            for (int i = 0; i < receiveList.Count; i++)
            {
                // Each reply becomes an entry labelled with name and IP; repeated replies add
                // repeated entries.
                UI_SelectFrame sf = UI_SelectFrame.Create(receiveList[i].name + "  " + receiveList[i].ip, grid);
                sf.obj = receiveList[i];
                sf.E_Callback += OnSelectGame;
                sfList.Add(sf);
            }
            receiveList.Clear();
        }
    }

    void OnSelectGame(UI_SelectFrame sf)
    {
        // The chosen host's IP goes into the field, so JoinGame uses the same path as a typed
        // address.
        ipIF.text = ((UI_GameHall.GameHallInfo)sf.obj).ip;
        JoinGame();
    }
    #endregion
}
