// Unity 替身 (stand-in): not the real engine.
namespace UnityEngine
{
    /// <summary>模拟时间：每帧前进 fixedDeltaTime（0.02 秒）乘 timeScale</summary>
    public static class Time
    {
        static float s_Time, s_UnscaledTime, s_DeltaTime, s_UnscaledDeltaTime;
        static int s_FrameCount;
        internal static bool s_InFixed;

        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => s_Time;
        /// <summary>
        /// This is simulated time: it grows only by fixedDeltaTime once per frame and stays the
        /// same within a frame, unlike Unity, where it reads the real clock.
        /// </summary>
        public static float realtimeSinceStartup => s_UnscaledTime;
        public static int frameCount => s_FrameCount;

        internal static void Advance()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = fixedDeltaTime;
            s_DeltaTime = fixedDeltaTime * timeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += s_UnscaledDeltaTime;
        }
        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixed = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
