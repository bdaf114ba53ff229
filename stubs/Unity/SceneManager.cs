// Unity 替身 (stand-in): not the real engine.
// 场景不写成文件：主机在 sceneLoaded 里搭场景的根物体
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        internal string m_Name;
        public string name => m_Name;
    }

    public static class SceneManager
    {
        static Scene s_Active = new Scene { m_Name = "" };
        static string s_Pending;
        static event Action<Scene, LoadSceneMode> s_Loaded;

        /// <summary>每个订阅者单独调用，异常像 Unity 一样记日志</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded { add => s_Loaded += value; remove => s_Loaded -= value; }
        public static Scene GetActiveScene() => s_Active;

        /// <summary>帧内调用时推迟到帧尾，帧外立即执行</summary>
        public static void LoadScene(string sceneName)
        {
            if (StandIn.s_InFrame) s_Pending = sceneName;
            else Load(sceneName);
        }

        internal static void RunPending()
        {
            if (s_Pending == null) return;
            string name = s_Pending;
            s_Pending = null;
            Load(name);
        }

        /// <summary>
        /// Any scene name loads: the non-persistent roots are destroyed and the sceneLoaded
        /// handlers build the new scene, unlike Unity, which refuses a scene missing from the build
        /// settings.
        /// </summary>
        static void Load(string name)
        {
            foreach (var go in StandIn.RootObjects)
                if (!go.m_DontDestroy) StandIn.DestroyNow(go);
            var scene = new Scene { m_Name = name };
            s_Active = scene;
            if (s_Loaded == null) return;
            foreach (Action<Scene, LoadSceneMode> h in s_Loaded.GetInvocationList())
            {
                try { h(scene, LoadSceneMode.Single); }
                catch (Exception ex) { Debug.LogScriptException(ex); }
            }
        }

        internal static void Reset()
        {
            s_Active = new Scene { m_Name = "" };
            s_Pending = null;
        }
    }
}
