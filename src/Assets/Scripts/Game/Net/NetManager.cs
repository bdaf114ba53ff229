/*
 * Provides TCP networking for host and client on port 6000, using background threads that never
 * call game code directly. Reader threads turn incoming bytes into NetCallbackInfo events and add
 * them to `nciList` under a lock, and Update drains that list on the main thread by calling each
 * event's stored delegate. Messages are framed as SYMBOL, the JSON's character count, LENGTH, then
 * the JSON, so Read can split bursts and join fragments. OpenServer and ConnectServer set isServer
 * or isClient only on success, and Close stops every loop through the static isClose flag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class NetManager : MonoBehaviour
{

    /// <summary>
    /// Handler type for every network event; handlers always run on the main thread from
    /// UpdateCallback.
    /// </summary>
    public delegate void D_NetCallbackInfo(NetCallbackInfo nci);

    private bool isServer;
    private bool isClient;
    /// <summary>
    /// Each event stores the delegate value current when it is queued, so handlers added afterwards
    /// do not see events already waiting.
    /// </summary>
    public D_NetCallbackInfo De_OpenServer;
    public D_NetCallbackInfo De_ClientConnection;
    public D_NetCallbackInfo De_Disconnect;
    public D_NetCallbackInfo De_ConnectionServer;
    public D_NetCallbackInfo De_Read;

    private NetMessage nm;

    private static NetManager instance;
    /// <summary>
    /// The listening socket on the server, or the connected socket on a client.
    /// </summary>
    private Socket sk;
    private string netID;
    private static string lastNetID;
    /// <summary>
    /// The most recently accepted client on the server, or the server connection on a client; Read
    /// falls back to it when readSocket is unset.
    /// </summary>
    private Socket connection;
    private int port = 6000;
    public string host = "0.0.0.0";
    private const string SYMBOL = "[*S]";
    private const string LENGTH = "[*L]";
    /// <summary>
    /// Accepted client sockets; SendAll and Close go through it under its lock.
    /// </summary>
    private List<Socket> skList = new List<Socket>();
    private Dictionary<Socket, string> skidDic = new Dictionary<Socket, string>();
    /// <summary>
    /// Queue between reader threads and the main thread, always accessed under its own lock.
    /// </summary>
    private List<NetCallbackInfo> nciList = new List<NetCallbackInfo>();

    /// <summary>
    /// Written by background threads; Update logs and clears it on the Phone platform.
    /// </summary>
    private string errorInfo;

    private IPEndPoint serverIEP;
    /// <summary>
    /// Static stop flag checked by the accept and read loops; GetInstance resets it when it creates
    /// a new manager.
    /// </summary>
    private static bool isClose = false;
    /// <summary>
    /// ThreadStatic, so each reader thread keeps its own socket even though several run at once.
    /// </summary>
    [ThreadStatic]
    private static Socket readSocket;
    #region
    /// <summary>
    /// Adds a new entry or overwrites an existing socket's ID.
    /// </summary>
    public void AddSocketID(Socket sk, string id)
    {
        if (skidDic.ContainsKey(sk))
        {
            skidDic[sk] = id;
        }
        else
        {
            skidDic.Add(sk, id);
        }
    }
    public string GetSocketID(Socket sk)
    {
        if (skidDic.ContainsKey(sk))
        {
            return skidDic[sk];
        }
        return null;
    }
    #endregion


    /// <summary>
    /// 是不是主机
    /// </summary>
    public bool IsServer
    {
        get { return isServer; }
    }
    public bool IsClient
    {
        get { return isClient; }
    }

    public bool IsConnect()
    {
        if (sk != null)
        {
            return true;
        }
        return false;
    }

    private void OnDestroy()
    {
        Close();
    }
    /// <summary>
    /// Every frame on the main thread, this runs queued network events before any error is logged.
    /// </summary>
    private void Update()
    {
        UpdateCallback();

        if (Data.GamePlatform == GamePlatform.Phone)
        {
            if(errorInfo !=null)
            {
                Debug.Log(errorInfo);
                errorInfo = null;
            }
        }
    }
    /// <summary>
    /// The increment step i--, i++ leaves i at 0, so each pass runs and removes the head until the
    /// queue is empty. Because C# locks are re-entrant, events queued by a callback during the
    /// drain also run in the same pass.
    /// </summary>
    private void UpdateCallback()
    {
        lock (nciList)
        {
            for (int i = 0; i < nciList.Count;i--, i++)
            {
                if (nciList[i] != null)
                {
                    nciList[i].RunCallback();
                }
                
                nciList.RemoveAt(i);
            }
        }
    }

    private void AddCallback(NetCallbackInfo nci)
    {
        if(nci!=null)
        {
            lock (nciList) { nciList.Add(nci); }
        }
    }

    /// <summary>
    /// Clears all subscriptions; events already queued still run with the delegates they captured.
    /// </summary>
    public void InitCallback()
    {
        De_ClientConnection = null;
        De_ConnectionServer = null;
        De_Disconnect = null;
        De_OpenServer = null;
        De_Read = null;
    }


    public void Init()
    {
        isServer = false;
        isClient = false;
        InitCallback();
    }
    /// <summary>
    /// Returns null while the game is quitting; a new instance survives scene loads and clears
    /// isClose.
    /// </summary>
    public static NetManager GetInstance()
    {
        if (GameManager.IsQuit)
        {
            return null;
        }
        if (instance == null)
        {
            instance = new GameObject("NetManager").AddComponent<NetManager>();
            isClose = false;
            DontDestroyOnLoad(instance.gameObject);
        }

        return instance;
    }
    /// <summary>
    /// Returns at once; success or failure comes later through De_OpenServer on the main thread.
    /// </summary>
    public void OpenServer()
    {
        Thread thread = new Thread(OpenServer_Main);
        thread.Start();

        Debug.Log("开启Net！");
    }

    public Socket GetSocket()
    {
        return sk;
    }
    public string GetNetID()
    {
        if (netID == null)
        {
            netID = Tool.GetGuid();
        }
        return netID;
    }
    /// <summary>
    /// Per-socket read state: the expected character count of the current message, the text
    /// gathered so far, and a 1 MB receive buffer.
    /// </summary>
    public class SocketInfo
    {
        public Socket sk;
        public int readLength;
        public StringBuilder sb = new StringBuilder();
        public byte[] readByteArray = new byte[1024 * 1024];  //接收数据(内存开销大)
    }
    /// <summary>
    /// isServer is set only after Bind and Listen succeed and the accept thread has started; on
    /// failure the callback carries the exception message.
    /// </summary>
    private void OpenServer_Main()
    {
        NetCallbackInfo nci = new NetCallbackInfo();
        nci.callback = De_OpenServer;

        try
        {
            sk = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            sk.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.ReuseAddress, true);
            //IP与端口
            IPAddress ip = IPAddress.Parse(host);
            sk.Bind(new IPEndPoint(ip, port));  //本机预使用的IP和端口
            sk.Listen(20);
            Thread thread = new Thread(ListeningConnections);
            thread.Start();
            Debug.Log("开启Net成功：" + sk.LocalEndPoint);

            isServer = true;
            nci.be = true;
        }
        catch (Exception e)
        {
            Debug.Log("开启Net失败:" + e);
            nci.be = false;
            nci.error = e.Message;
        }
        AddCallback(nci);
    }
    /// <summary>
    /// Accepts until isClose is set or Accept throws, which ends the loop.
    /// </summary>
    private void ListeningConnections()
    {
        while (true)
        {
            if (isClose)
            {
                return;
            }
            try
            {
                connection = sk.Accept();
                sk.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.ReuseAddress, true);
            }
            catch (Exception e)
            {
                Debug.Log("客户端连接失败：" + e.Message);
                break;
            }

            IPAddress ip = (connection.RemoteEndPoint as IPEndPoint).Address;
            int point = (connection.RemoteEndPoint as IPEndPoint).Port;
            string info = connection.RemoteEndPoint.ToString();
            Debug.Log("成功与" + info + "客户端建立连接！\t\n");

            AddClientConnection(connection);

            Socket client = connection;
            // The lambda captures this client's socket and stores it in the thread's own
            // readSocket before Read starts, so each client gets its own reader.
            Thread threadReceivemin = new Thread(() => { readSocket = client; Read(); });
            threadReceivemin.Start();

        }
    }

   /// <summary>
   /// Created lazily per socket and locked, because several reader threads call it at once.
   /// </summary>
   private Dictionary<Socket, SocketInfo> skiDic = new Dictionary<Socket, SocketInfo>();
    SocketInfo GetSocketInfo(Socket sk)
    {
        lock (skiDic)
        {
            if(skiDic.ContainsKey(sk))
            {
                return skiDic[sk];
            }
            SocketInfo si = new SocketInfo();
            si.sk = sk;
            skiDic.Add(sk, si);
            return si;
        }
    }
    void InitReadInfo(SocketInfo si, int length, string str)
    {
        si.readLength = length;
        si.sb.Remove(0, si.sb.Length);
        AddReadInfo(si, str);
    }
    /// <summary>
    /// When the gathered text reaches the expected length it is parsed here, on the reader thread,
    /// but the De_Read handler runs later on the main thread. Example: expected 7, gathered `{"a":`
    /// (5), then `1}` arrives, 7 &gt;= 7, and the message is queued.
    /// </summary>
    void AddReadInfo(SocketInfo si, string str)
    {
        si.sb.Append(str);
        if (si.sb.Length >= si.readLength)
        {
            try
            {
                NetMessage nm = XJson.ToObject<NetMessage>(si.sb.ToString());

                NetCallbackInfo nci = new NetCallbackInfo();
                nci.sk = si.sk;
                nci.type = nm.type;
                nci.data = nm.data;
                nci.callback = De_Read;
                AddCallback(nci);
            }
            catch (Exception e)
            {
                Debug.LogError(si.sk.RemoteEndPoint + "___" + si.sb.ToString() + "___转化Json失败！" + e);
            }
        }


    }
    
    /// <summary>
    /// Reads until isClose or an error. A read that returns nothing or throws marks the socket
    /// disconnected and ends the thread, while errors while splitting or parsing are only logged.
    /// </summary>
    private void Read()
    {
        Debug.Log("读取数据开始");
        Socket sk = readSocket ?? connection;
        if (sk == null)
        {
            return;
        }
        Debug.Log("读取数据"+isClose);
        SocketInfo si = GetSocketInfo(sk);
        while (true)
        {
            if (isClose)
            {
                return;
            }
            try
            {
                int length= sk.Receive(si.readByteArray);
                if(length <= 0)
                {
                    // A zero-length receive means the peer closed the connection; throwing sends
                    // it to the disconnect path below.
                    throw new Exception("接收到长度为0的数据");
                }
                if (sk == null || !sk.Connected)
                {
                    throw new Exception("Socket是空的或者没有连接");
                }
                string info= Encoding.UTF8.GetString(si.readByteArray, 0, length);
                try
                {
                    string[] strArray;
                        if (info.IndexOf(SYMBOL)>=0)
                        {
                            // Example: `[*S]7[*L]{"a":1}[*S]7[*L]{"b":2}` splits into
                            // `7[*L]{"a":1}` and `7[*L]{"b":2}`, each handled in turn.
                            strArray = info.Split(new string[] { SYMBOL }, StringSplitOptions.RemoveEmptyEntries);
                        }
                        else
                        {
                            strArray = new string[] { info };
                        }
                        if(strArray != null)
                        {
                            for (int i = 0; i < strArray.Length; i++)
                            {
                                int v= strArray[i].IndexOf(LENGTH);
                                // A header needs at least one digit before LENGTH, so the marker
                                // must sit at positions 1 to 20. Any other piece is taken as the
                                // rest of the previous message.
                                if ( v>= 1 && v<=20)
                                {
                                    string[] strArray_ = strArray[i].Split(new string[] { LENGTH }, StringSplitOptions.RemoveEmptyEntries);
                                    if (strArray_.Length >= 2)
                                    {
                                        int le = 0;
                                        try
                                        {
                                            // If the count does not parse, le stays 0, so the
                                            // piece is parsed as soon as it is stored.
                                            le = int.Parse(strArray_[0]);
                                        }
                                        catch(Exception)
                                        {
                                            Debug.LogError("转化长度失败！"+strArray_[0]);
                                    }
                                    
                                        InitReadInfo(si, le, strArray_[1]);
                                    }
                                }
                                else
                                {
                                    AddReadInfo(si, strArray[i]);
                                }
                            }
                        }
                    
                   
                }
                catch (Exception e)
                {
                    errorInfo = "Net读取信息发生错误！"+e;
                    Debug.LogError(errorInfo);
                }

               
            }
            catch (Exception e)
            {
                DisconnectConnection(sk);
                errorInfo= "接收数据错误" + sk.RemoteEndPoint + "已经中断连接\r\n" + e.Message + "\r\n" + e.StackTrace + "\r\n";
                Debug.LogError(errorInfo);
                break;
            }
        }
    }

    /// <summary>
    /// When ipe is given, SendTo is used; any failure is recorded in errorInfo and returns false.
    /// </summary>
    private bool Send(Socket sk, byte[] bytes, IPEndPoint ipe = null)
    {
        if (sk == null || !sk.Connected)
        {
            errorInfo = "发送失败！Socket是空的或者没有连接";
            Debug.LogError(errorInfo);
            return false;
        }
        try
        {
            if (ipe == null)
            {
                sk.Send(bytes);
            }
            else
            {
                sk.SendTo(bytes, ipe);
            }
            return true;
        }
        catch (Exception e)
        {
            errorInfo = "发送失败！" + e.Message;
            Debug.LogError(errorInfo);
            return false;
        }
    }

    /// <summary>
    /// Example: JSON `{"a":1}` has 7 characters, giving `[*S]7[*L]{"a":1}`. The count is in UTF-16
    /// characters, matching the StringBuilder length that Read compares.
    /// </summary>
    private string GetSendStr(NetMessage nm)
    {
        string str = nm.ToJson();
        return SYMBOL + str.Length + LENGTH + str;
    }

    private byte[] GetSendBytes(NetMessage nm)
    {
        return Encoding.UTF8.GetBytes(GetSendStr(nm));
    }

    public void Send(Socket sk, NetMessage nm)
    {
        if (sk == null)
        {
            Debug.Log("[Net]发送信息失败(socket是空的)");
            return;
        }
        Send(sk, GetSendBytes(nm));
    }


    /// <summary>
    /// serverIEP is set only by a successful ConnectServer, so a server or an unconnected client
    /// sends nothing here.
    /// </summary>
    public void SendToServer(NetMessage nm)
    {
        if (serverIEP == null)
        {
            Debug.Log("[Net]发送信息到服务器失败(serverIEP是空的)");
            return;
        }
        Send(sk, GetSendBytes(nm), serverIEP);
    }

    /// <summary>
    /// Serializes once per recipient and skips the socket given as shield.
    /// </summary>
    public void SendAll(NetMessage nm, Socket shield=null)
    {
        lock (skList)
        {
            for (int i = 0; i < skList.Count; i++)
            {
                if(shield==null || shield != skList[i])
                {
                     Send(skList[i], GetSendBytes(nm));
                }
               
            }
        }
    }

    private void AddClientConnection(Socket sk)
    {
        lock (skList) { skList.Add(sk); }

        NetCallbackInfo nci = new NetCallbackInfo();
        nci.sk = sk;
        nci.callback = De_ClientConnection;
        AddCallback(nci);
    }
    /// <summary>
    /// A client's skList is always empty, so it only queues the disconnect event.
    /// </summary>
    private void DisconnectConnection(Socket sk)
    {
        errorInfo = "断开";
        NetCallbackInfo nci = new NetCallbackInfo();
        nci.callback = De_Disconnect;
        nci.sk = sk;
        if (skList.Count <= 0)
        {
            AddCallback(nci);
            return;
        }
        lock (skList) { skList.Remove(sk); }
        AddCallback(nci);
    }
    /// <summary>
    /// Sets the stop flag before closing sockets so reader loops exit instead of reporting errors;
    /// clearing instance lets GetInstance build a new manager.
    /// </summary>
    public void Close()
    {
        isClose = true;
        if (sk != null)
        {
            sk.Close();
        }
        lock (skList)
        {
            for (int i = 0; i < skList.Count; i++)
            {
                skList[i].Close();
            }
        }
        instance = null;
        Destroy(gameObject);
    }
    /// <summary>
    /// Connects on the calling thread, which blocks until it connects or fails. Reading then runs
    /// on its own thread, and the result is queued for De_ConnectionServer either way.
    /// </summary>
    public void ConnectServer(string host)
    {
        NetCallbackInfo nci = new NetCallbackInfo();
        nci.callback = De_ConnectionServer;
        try
        {
            sk = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);//实例化套接字
            IPAddress ip = IPAddress.Parse(host);//解析IP地址
            serverIEP = new IPEndPoint(ip, port);//服务地址
            sk.Connect(serverIEP);
            Debug.Log("连接net！");
            sk.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.ReuseAddress, true);


            connection = sk;
            Thread threadReceive = new Thread(Read);
            threadReceive.Start();

            nci.be = true;


            isClient = true;
        }
        catch (Exception e)
        {
            nci.be = false;
            nci.error = e.Message;
            // Cleared on failure so SendToServer refuses to send.
            serverIEP = null;

        }
        AddCallback(nci);
       
    }
}
