// Unity 替身 (stand-in): not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>输入：键和鼠标按钮由 StandIn 在帧开始时按下/松开</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool press, bool tap)> s_Queue = new List<(KeyCode, bool, bool)>();
        static readonly List<KeyCode> s_TapRelease = new List<KeyCode>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Vector3 s_MousePosition;

        internal static void Reset()
        {
            s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Queue.Clear(); s_TapRelease.Clear(); s_Axes.Clear();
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
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition => s_MousePosition;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool anyKey => s_Held.Count > 0;
        public static bool anyKeyDown => s_Down.Count > 0;
        public static bool mousePresent => true;

        public static int touchCount => 0;
        public static Touch[] touches => new Touch[0];
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; }

        /// <summary>Horizontal / Vertical 来自方向键和 WASD；StandIn.SetAxis 设的值优先；其它轴为 0</summary>
        public static float GetAxis(string axisName)
        {
            if (s_Axes.TryGetValue(axisName, out float v)) return v;
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            }
            return 0f;   // 其它轴（鼠标、手柄）：没有设备，为 0
        }
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>Unity 的键名："a"、"1"、"up"、"left shift"、"[1]"、"f1"、"mouse 0"…</summary>
        static KeyCode KeyFromName(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            if (n.Length == 3 && n[0] == '[' && n[2] == ']' && char.IsDigit(n[1])) return KeyCode.Keypad0 + (n[1] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "enter": return KeyCode.KeypadEnter;
                case "page up": return KeyCode.PageUp;
                case "page down": return KeyCode.PageDown;
            }
            if (Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k) && !char.IsDigit(n[0])) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
