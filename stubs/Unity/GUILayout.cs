// Unity 替身 (stand-in): not the real engine.
namespace UnityEngine
{
    /// <summary>没有即时模式界面：OnGUI 不会被调用，Label 什么也不画</summary>
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
    }
    public sealed class GUILayoutOption { }
}
