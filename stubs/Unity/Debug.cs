// Unity 替身 (stand-in): not the real engine.
using System;

namespace UnityEngine
{
    /// <summary>写到控制台，并触发 Application.logMessageReceived</summary>
    public static class Debug
    {
        [ThreadStatic] static bool s_InLog;

        static void Write(LogType type, object message, string stackTrace = "", string console = null)
        {
            string text = message == null ? "Null" : message.ToString();
            // Prints to standard output, with a type prefix for non-Log entries, instead of to the
            // Unity Console.
            Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + (console ?? text));
            if (s_InLog) return;
            s_InLog = true;
            try { Application.RaiseLog(text, stackTrace, type); }
            catch (Exception ex) { Console.WriteLine("[Exception] " + ex); }
            finally { s_InLog = false; }
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        /// <summary>脚本消息里抛出的异常：像 Unity 一样记一条错误，这一帧继续</summary>
        internal static void LogScriptException(Exception ex)
        {
            string text = ex.GetType().Name + ": " + ex.Message, stack = ex.StackTrace ?? "";
            var lines = Array.FindAll(stack.Split('\n'), l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"));
            Write(LogType.Error, text, stack, text + "\n" + string.Join("\n", lines, 0, Math.Min(lines.Length, 6)).TrimEnd());
        }
    }
}
