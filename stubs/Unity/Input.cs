// Unity 替身 (stand-in): not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>输入：键和鼠标按钮由 StandIn 在帧开始时按下/松开</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press, bool tap)> s_Queue = new List<(KeyCode, bool, bool)>();
        static readonly List<KeyCode> s_TapRelease = new List<KeyCode>();
        internal static Vector3 s_MousePosition;

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Queue.Clear(); s_TapRelease.Clear();
            s_MousePosition = Vector3.zero;
        }
        internal static void Queue(KeyCode key, bool press, bool tap) => s_Queue.Add((key, press, tap));
        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_TapRelease) if (s_Held.Remove(k)) s_Up.Add(k);
            s_TapRelease.Clear();
            foreach (var (key, press, tap) in s_Queue)
            {
                if (press) { if (s_Held.Add(key)) s_Down.Add(key); if (tap) s_TapRelease.Add(key); }
                else if (s_Held.Remove(key)) s_Up.Add(key);
            }
            s_Queue.Clear();
        }

        public static bool GetKey(KeyCode key) => s_Held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_Up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_MousePosition;

        /// <summary>Horizontal / Vertical 来自方向键和 WASD；其它轴为 0</summary>
        public static float GetAxis(string axisName)
        {
            // Returns -1, 0 or 1 at once, as GetAxisRaw would; Unity's GetAxis ramps toward those
            // values over several frames.
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            }
            // An axis name not set up in Unity's Input Manager makes Unity throw an
            // ArgumentException; here any unknown name gives 0 as well.
            return 0f;   // 其它轴（鼠标、手柄）：没有设备，为 0
        }
    }
}
