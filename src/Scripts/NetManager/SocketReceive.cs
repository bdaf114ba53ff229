/*
 * Reassembles framed messages that arrive in chunks from sockets. GetSendBytes builds a frame as
 * the UTF-8 marker "[L]", a 4-byte BitConverter length in machine byte order, and the payload. On
 * the receiving side, Add routes each chunk to the socket's own SocketReceiveInfo. That object
 * resets and reads the length when a chunk starts with the marker, appends payload bytes, and
 * raises update and end events that the singleton relays to its own listeners. Bytes past the
 * declared length are fed back through Add as the start of the next frame. GetInstance must run
 * before marker detection or framing, because it fills lengthSymbolBytes.
 */
using UnityEngine;
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Text;

public class SocketReceive
{
    private static byte[] lengthSymbolBytes;
    private static string lengthSymbol = "[L]";
    private static SocketReceive instance;
    private Dictionary<Socket, SocketReceiveInfo> dic = new Dictionary<Socket, SocketReceiveInfo>();
    /// <summary>
    /// Matches the 4-byte int written by BitConverter.GetBytes in GetSendBytes.
    /// </summary>
    private static int LengthSize { get { return 4; } }

    public class SocketReceiveInfo
    {
        public Socket sk;
        /// <summary>
        /// Declared payload length from the last frame header; 0 means no length is known.
        /// </summary>
        public int bl;

        
        private List<byte> byteList = new List<byte>();


        /// <summary>
        /// Also true whenever bl is 0, since any count is then at least bl.
        /// </summary>
        public bool IsReceiveEnd { get { return cbl >= bl; } }
        /// <summary>
        /// Fraction received, e.g. 250 of 1000 bytes gives 0.25; 0 when no length is known.
        /// </summary>
        public float GetSchedule()
        {
            if (bl <= 0) return 0;
            return (float)cbl / bl;
        }

        public string GetContont()
        {
            return Encoding.UTF8.GetString(byteList.ToArray());
        }

        private int cbl { get { return byteList.Count; } }

        public event D_Callback E_OnReceiveEnd;
        public event D_Callback E_OnReceiveUpdate;

        public void AddBytes(byte[] bytes)
        {

            // Empty or null chunks are ignored and raise no events.
            if (bytes == null || bytes.Length <= 0) return;

            //判断是否是长度标志，如果是则将该部分字节转换为长度
            if (LengthSymbolDetection(bytes))
            {
                try
                {
                    // A new header discards any partly received previous frame before its length
                    // is read.
                    Clear();
                    byte[] lb = new byte[LengthSize];
                    int i = lengthSymbolBytes.Length;
                    // The length sits right after the 3 marker bytes, at offsets 3..6, and payload
                    // starts at 7; a 20-byte chunk thus leaves 13 payload bytes.
                    Buffer.BlockCopy(bytes, i, lb, 0, lb.Length);
                    bl = BitConverter.ToInt32(lb, 0);
                    i += LengthSize;

                    byte[] content = new byte[bytes.Length - i];
                    Buffer.BlockCopy(bytes, i, content, 0, content.Length);
                    bytes = content;
                }
                catch (Exception ex)
                {
                    Debug.LogError("转化长度发生错误！" + ex.Message);
                }
            }

            try
            {
                //判断bytes并不属于自身，而是为下一个Socket接收到的信息
                int diff = cbl + bytes.Length - bl;
                byte[] nextByte = null;
                if (diff > 0 && bl > 0)
                {
                    // A chunk made entirely of surplus is dropped without raising events.
                    if (diff >= bytes.Length) return;
                    nextByte = new byte[diff];
                    Buffer.BlockCopy(bytes, bytes.Length - diff, nextByte, 0, diff);
                }
                else diff = 0;

                for (int i = 0; i < bytes.Length - diff; ++i)
                {
                    byteList.Add(bytes[i]);
                }

                //进度信息
                if (E_OnReceiveUpdate != null)
                    E_OnReceiveUpdate(this);

                // The end event fires when the buffer is exactly full, or on every chunk when no
                // length is known.
                if (cbl == bl || bl == 0)
                {
                    if (E_OnReceiveEnd != null)
                        E_OnReceiveEnd(this);
                }

                // The surplus is forwarded only after the end event, because re-entering Add for
                // the same socket reaches this same object and clears it on the next header.
                if (nextByte != null)
                {
                    Add(sk, nextByte);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("添加字节数组发生错误！" + ex.Message);
            }
        }

        public void Clear()
        {
            bl = 0;
            byteList.Clear();
        }
    }
    
    public delegate void D_Callback(SocketReceiveInfo sri);

    public event D_Callback E_OnReceiveEnd;
    public event D_Callback E_OnReceiveUpdate;


    /// <summary>
    /// A match needs the full marker plus room for the 4 length bytes; shorter chunks are treated
    /// as payload.
    /// </summary>
    private static bool LengthSymbolDetection(byte[] b)
    {
        if (b == null) return false;
        if (b.Length < lengthSymbolBytes.Length + LengthSize) return false;
        for (int i = 0; i < lengthSymbolBytes.Length; ++i)
        {
            if (lengthSymbolBytes[i] != b[i]) return false;
        }
        return true;
    }
    private static bool PasswordEquals(byte[] b1, byte[] b2)
    {
        if (b1 == null || b2 == null) return false;
        if (b1.Length != b2.Length) return false;
        for (int i = 0; i < b1.Length; ++i)
        {
            if (b1[i] != b2[i]) return false;
        }
        return true;
    }

    public static byte[] GetSendBytes(string content)
    {
        return GetSendBytes(Encoding.UTF8.GetBytes(content));
    }
    /// <summary>
    /// A 5-byte payload, for example, yields 3 + 4 + 5 = 12 bytes.
    /// </summary>
    public static byte[] GetSendBytes(byte[] cb)
    {
        //长度标志，之后为长度（先转化为<整数>，再转化为[byte]），最后为内容

        byte[] lb = BitConverter.GetBytes(cb.Length);
        byte[] sendBytes = new byte[lengthSymbolBytes.Length + lb.Length + cb.Length];
        lengthSymbolBytes.CopyTo(sendBytes, 0);
        lb.CopyTo(sendBytes, lengthSymbolBytes.Length);
        cb.CopyTo(sendBytes, lengthSymbolBytes.Length + lb.Length);

        return sendBytes;
    }

    public static SocketReceive GetInstance()
    {
        if (instance == null)
        {
            instance = new SocketReceive();
            // The marker bytes are built together with the singleton; framing and detection depend
            // on them.
            lengthSymbolBytes = Encoding.UTF8.GetBytes(lengthSymbol);
        }
        return instance;
    }
    /// <summary>
    /// Drops every socket's partial buffer and state.
    /// </summary>
    public static void Clear()
    {
        GetInstance().dic.Clear();
    }
    public static void DeleteSocketReceiveInfo(Socket sk)
    {
        if (GetInstance().dic.ContainsKey(sk))
        {
            GetInstance().dic.Remove(sk);
            sk = null;
        }
    }

    public static SocketReceiveInfo GetSocketReceiveInfo(Socket sk)
    {
        if (sk == null) return null;
        if (GetInstance().dic.ContainsKey(sk))
            return GetInstance().dic[sk];
        return null;
    }
    /// <summary>
    /// Returns the existing entry for a known socket; a new entry has its events relayed through
    /// the singleton.
    /// </summary>
    public static SocketReceiveInfo AddSocketReceiveInfo(Socket sk)
    {
        GetInstance();

        if (sk == null) return null;
        if (GetInstance().dic.ContainsKey(sk)) return GetInstance().dic[sk];
        SocketReceiveInfo sri = new SocketReceiveInfo();
        sri.E_OnReceiveEnd += GetInstance().OnReceiveEnd;
        sri.E_OnReceiveUpdate += GetInstance().OnReceiveUpdate;
        GetInstance().dic.Add(sk, sri);
        return sri;
    }

    private void OnReceiveEnd(SocketReceiveInfo sri)
    {
        if (E_OnReceiveEnd != null)
            E_OnReceiveEnd(sri);
    }
    private void OnReceiveUpdate(SocketReceiveInfo sri)
    {
        if (E_OnReceiveUpdate != null)
            E_OnReceiveUpdate(sri);
    }

    //接收socket传来的字节

    public static void SetByteLength(Socket sk, int length)
    {
        // Sets the expected length without clearing buffered bytes; sockets with no entry are
        // ignored.
        SocketReceiveInfo sri = GetSocketReceiveInfo(sk);
        if (sri == null) return;
        sri.bl = length;
    }
    /// <summary>
    /// Creates the socket's entry on first use and records the socket so surplus bytes can be
    /// forwarded to it.
    /// </summary>
    public static void Add(Socket sk, byte[] byteArray)
    {
        if (sk == null || byteArray == null) return;
        SocketReceiveInfo sri = GetSocketReceiveInfo(sk);
        if (sri == null) sri = AddSocketReceiveInfo(sk);

        sri.sk = sk;

        sri.AddBytes(byteArray);
    }
}
