/*
 * Sends JsonTI requests to the server named in ServerInfo over one TCP connection. Send queues a
 * SendInfo on the shared SocketClient, whose background thread connects on first use. It sends
 * each request framed by SocketReceive.GetSendBytes and blocks until that reply is complete, one
 * request at a time. Finished requests wait in endList until the component's Update runs their
 * callbacks on Unity's main thread. Close stops the worker and hands back undelivered requests.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// 游戏服务器的客户端：连接 ServerInfo 指定的服务器，发送 JsonTI 请求（SocketReceive 的 [L]+长度 格式），
/// 在主线程（Update）中用服务器的回复调用回调
/// </summary>
public class ClientControl : MonoBehaviour
{
    public delegate void D_Callback_JTI(JsonTI jti);
    public delegate void D_ErrorCallback(Exception ex);

    /// <summary>
    /// 服务器地址，为空时从随游戏发布的 StreamingAssets/ServerInfo.json 读取
    /// </summary>
    public static ServerInfo serverInfo;

    private static ClientControl instance;
    private SocketClient sc;

    /// <summary>
    /// 一次请求
    /// </summary>
    public class SendInfo
    {
        public JsonTI jti;
        public D_Callback_JTI callback;
        public D_ErrorCallback De_errorCallback;
        public SocketClient sc;

        public JsonTI result;
        public Exception error;

        public void RunCallback()
        {
            // An error reply becomes an exception only when an error callback exists; otherwise it
            // goes to the success callback.
            if (error == null && result.IsError() && De_errorCallback != null)
            {
                error = new Exception("服务器返回错误！" + result.GetErrorText());
            }
            if (error == null)
            {
                if (callback != null) callback(result);
            }
            else if (De_errorCallback != null)
            {
                De_errorCallback(error);
            }
            else
            {
                Debug.Log("连接服务器发生错误！" + jti.type + " " + error.Message);
            }
        }
    }

    /// <summary>
    /// 与服务器的连接：在自己的线程中依次发送请求并接收回复
    /// </summary>
    public class SocketClient
    {
        public Socket sk;
        /// <summary> 接收回复的进度（主线程调用） </summary>
        public SocketReceive.D_Callback callback_SRI;

        private SocketReceive.SocketReceiveInfo sri;
        private bool isClose;
        private bool isReceiveEnd;
        private bool isScheduleUpdate;
        private Queue<SendInfo> sendQueue = new Queue<SendInfo>();
        private List<SendInfo> endList = new List<SendInfo>();

        public SocketClient()
        {
            // A background thread does not keep the process alive; each SocketClient has its own.
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Add(SendInfo si)
        {
            lock (sendQueue)
            {
                sendQueue.Enqueue(si);
                // Wakes the worker blocked in Monitor.Wait inside Run.
                Monitor.Pulse(sendQueue);
            }
        }

        private void Run()
        {
            while (!isClose)
            {
                SendInfo si;
                lock (sendQueue)
                {
                    while (sendQueue.Count == 0 && !isClose) Monitor.Wait(sendQueue);
                    // Close sets isClose and pulses, so the worker leaves without taking another
                    // request.
                    if (isClose) break;
                    si = sendQueue.Dequeue();
                }
                try
                {
                    // Connects lazily: on the first request, and again after any failure, since
                    // CloseSocket clears sk.
                    if (sk == null) Connect();
                    sk.Send(SocketReceive.GetSendBytes(XJson.ToJson(si.jti)));
                    si.result = XJson.ToObject<JsonTI>(Receive());
                }
                catch (Exception ex)
                {
                    // The error travels with the request, and the socket is dropped so the next
                    // request reconnects.
                    si.error = ex;
                    CloseSocket();
                }
                // Results are handed to the main thread through endList, under its own lock.
                lock (endList) endList.Add(si);
            }
            CloseSocket();
        }

        private void Connect()
        {
            ServerInfo info = GetServerInfo();
            sk = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            sk.Connect(new IPEndPoint(IPAddress.Parse(info.ip), info.port));
            // SocketReceive is shared, so each call into it here, in Receive and in CloseSocket is
            // made under a lock on its instance.
            lock (SocketReceive.GetInstance())
            {
                sri = SocketReceive.AddSocketReceiveInfo(sk);
            }
            sri.E_OnReceiveUpdate += OnReceiveUpdate;
            sri.E_OnReceiveEnd += OnReceiveEnd;
        }

        private string Receive()
        {
            // The 64 KiB buffer is reused, so each read is copied before being passed on. A read
            // of 0 bytes means the server closed the connection.
            byte[] buffer = new byte[1024 * 64];
            isReceiveEnd = false;
            // Loops until OnReceiveEnd, hooked in Connect, sets isReceiveEnd.
            while (!isReceiveEnd)
            {
                int length = sk.Receive(buffer);
                if (length <= 0) throw new Exception("服务器已断开连接！");
                byte[] bytes = new byte[length];
                Buffer.BlockCopy(buffer, 0, bytes, 0, length);
                lock (SocketReceive.GetInstance())
                {
                    SocketReceive.Add(sk, bytes);
                }
            }
            return sri.GetContont();
        }

        private void OnReceiveUpdate(SocketReceive.SocketReceiveInfo sri)
        {
            // Set on the worker thread; read and cleared by Update on the main thread.
            isScheduleUpdate = true;
        }

        private void OnReceiveEnd(SocketReceive.SocketReceiveInfo sri)
        {
            isReceiveEnd = true;
        }

        /// <summary>
        /// 主线程：显示接收进度，调用已收到回复的请求的回调
        /// </summary>
        public void Update()
        {
            // Reports progress at most once per frame, however many chunks arrived.
            if (isScheduleUpdate && sri != null)
            {
                isScheduleUpdate = false;
                if (callback_SRI != null) callback_SRI(sri);
            }
            SendInfo[] ends;
            // The list is swapped out under the lock and callbacks run outside it, so a callback
            // can call Send while the worker keeps adding results.
            lock (endList)
            {
                ends = endList.ToArray();
                endList.Clear();
            }
            for (int i = 0; i < ends.Length && !isClose; i++)
            {
                callback_SRI = null;
                ends[i].RunCallback();
            }
        }

        private void CloseSocket()
        {
            // sk is cleared before closing, so a second call does nothing.
            Socket s = sk;
            sk = null;
            if (s == null) return;
            lock (SocketReceive.GetInstance())
            {
                SocketReceive.DeleteSocketReceiveInfo(s);
            }
            s.Close();
        }

        /// <summary>
        /// Returns queued requests and finished ones not yet delivered; the request the worker is
        /// handling at that moment is in neither list.
        /// </summary>
        public List<SendInfo> Close()
        {
            List<SendInfo> list;
            lock (sendQueue)
            {
                isClose = true;
                list = new List<SendInfo>(sendQueue);
                sendQueue.Clear();
                Monitor.Pulse(sendQueue);
            }
            lock (endList)
            {
                list.AddRange(endList);
                endList.Clear();
            }
            Socket s = sk;
            // Closing the socket makes a blocked Receive on the worker throw, which lets the
            // worker reach the isClose check and stop.
            if (s != null) s.Close();
            return list;
        }
    }

    public static ServerInfo GetServerInfo()
    {
        if (serverInfo == null)
        {
            // Read once from StreamingAssets and cached; File.ReadAllText throws if the file is
            // missing.
            serverInfo = XJson.ToObject<ServerInfo>(File.ReadAllText(Application.streamingAssetsPath + "/ServerInfo.json"));
        }
        return serverInfo;
    }

    private static ClientControl GetInstance()
    {
        if (instance == null)
        {
            instance = new GameObject("ClientControl").AddComponent<ClientControl>();
            DontDestroyOnLoad(instance.gameObject);
        }
        return instance;
    }

    public static SendInfo Send(string type, string content, D_Callback_JTI callback)
    {
        return Send(new JsonTI() { type = type, content = content }, callback);
    }

    /// <summary>
    /// Results are delivered later from Update or Close, so a caller can set De_errorCallback on
    /// the returned SendInfo right after this call.
    /// </summary>
    public static SendInfo Send(JsonTI jti, D_Callback_JTI callback = null)
    {
        ClientControl cc = GetInstance();
        // All requests share one SocketClient, which is created again after Close.
        if (cc.sc == null)
        {
            cc.sc = new SocketClient();
        }
        SendInfo si = new SendInfo();
        si.jti = jti;
        si.callback = callback;
        si.sc = cc.sc;
        cc.sc.Add(si);
        return si;
    }

    /// <summary>
    /// 关闭客户端，丢弃还没有回复的请求
    /// </summary>
    /// <param name="isError">是否对丢弃的请求调用错误回调</param>
    public static void Close(bool isError)
    {
        if (instance == null || instance.sc == null)
        {
            return;
        }
        List<SendInfo> list = instance.sc.Close();
        instance.sc = null;
        if (isError)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Each discarded request gets a disconnection error; without an error callback it
                // is only logged.
                list[i].error = new Exception("已断开与服务器的连接！");
                list[i].RunCallback();
            }
        }
    }

    private void Update()
    {
        if (sc != null)
        {
            sc.Update();
        }
    }

    private void OnDestroy()
    {
        if (sc != null)
        {
            // On destroy, pending requests are dropped without callbacks.
            sc.Close();
            sc = null;
        }
    }
}
