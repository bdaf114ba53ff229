// 游戏服务器的替身：在本机回环地址上监听，按 SocketReceive 的 "[L]"+长度 格式读取 JsonTI 请求，
// 每个请求回复一个同类型的 JsonTI："[" 开头的读取请求内容为 "Null"，"<" 开头的写入请求内容为 "Y"。不保存任何东西。
// 用法：dotnet run --project stubs/GameServer [-- 端口]（默认端口取自 StreamingAssets/ServerInfo.json）
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Program
{
    static readonly byte[] lengthSymbol = Encoding.UTF8.GetBytes("[L]");

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0])
            : (int)JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "ServerInfo.json")))["port"];
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("[GameServer] listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                while (true)
                {
                    byte[] head = ReadBytes(stream, lengthSymbol.Length + 4);
                    if (head == null) return;
                    string json = Encoding.UTF8.GetString(ReadBytes(stream, BitConverter.ToInt32(head, lengthSymbol.Length)));
                    string type = (string)JObject.Parse(json)["type"] ?? "";
                    string answer = JsonConvert.SerializeObject(new { type, content = type.StartsWith("<") ? "Y" : "Null" });
                    Console.WriteLine("[GameServer] " + type + " -> " + answer);
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    byte[] bytes = new byte[lengthSymbol.Length + 4 + body.Length];
                    lengthSymbol.CopyTo(bytes, 0);
                    BitConverter.GetBytes(body.Length).CopyTo(bytes, lengthSymbol.Length);
                    body.CopyTo(bytes, lengthSymbol.Length + 4);
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (IOException) { }
        }
    }

    // 读满 n 个字节；连接在开头关闭时返回 null
    static byte[] ReadBytes(Stream stream, int n)
    {
        byte[] bytes = new byte[n];
        for (int read = 0; read < n;)
        {
            int r = stream.Read(bytes, read, n - read);
            if (r <= 0)
            {
                if (read == 0) return null;
                throw new IOException("connection closed");
            }
            read += r;
        }
        return bytes;
    }
}
