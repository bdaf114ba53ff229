// Unity 替身 (stand-in): not the real engine.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    /// <summary>PC 播放器：数据目录由 StandIn.Init 设定</summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static event Action quitting;

        public static string dataPath { get; internal set; } = "GameData";
        public static string persistentDataPath { get; internal set; } = "GameData";
        public static string streamingAssetsPath => AppContext.BaseDirectory + "StreamingAssets";
        public static string temporaryCachePath => System.IO.Path.GetTempPath();
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static string version => "1.0";
        public static string productName => "Game";
        public static string companyName => "";
        public static string unityVersion => "2018.4.0f1";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>像播放器退出那样：脚本收到 OnApplicationQuit，然后 quitting 事件</summary>
        public static void Quit() => StandIn.Quit();
        public static void Quit(int exitCode) => StandIn.Quit();
        internal static void RaiseQuitting() => quitting?.Invoke();

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }
}
