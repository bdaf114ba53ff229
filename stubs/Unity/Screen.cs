// Unity 替身 (stand-in): not the real engine.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>屏幕大小由 StandIn.Init 或 SetResolution 设定</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// This echoes the window size, whereas Unity reports the display's resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }
}
