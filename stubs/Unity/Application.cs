// Unity 替身 (stand-in): not the real engine.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2, IPhonePlayer = 8, Android = 11
    }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum LogType { Error = 0, Log = 3, Exception = 4 }

    /// <summary>PC 播放器：数据目录由 StandIn.Init 设定</summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string dataPath { get; internal set; } = "GameData";
        public static string persistentDataPath { get; internal set; } = "GameData";
        /// <summary>PC 播放器的 StreamingAssets 在数据目录里（启动程序把随游戏发布的那份放进去）</summary>
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        /// <summary>
        /// This stub returns a fixed string, unlike Unity, which returns the version set in the
        /// player settings.
        /// </summary>
        public static string version => "1.0";
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>像播放器退出那样：脚本收到 OnApplicationQuit</summary>
        public static void Quit() => StandIn.Quit();

        /// <summary>
        /// This stub only prints the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
