// Unity 替身 (stand-in): not the real engine.
// StandIn 是替身自己的钩子（Unity 没有这个类）：主机和测试用它跑帧、按键、搭物体。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class StandIn
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();          // 场景里所有物体
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();   // 已 Awake 的脚本
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static int s_Building;   // >0 时新建的物体是资源（不在场景里，不走生命周期）
        internal static bool s_InFrame;
        static float s_FixedAccum;
        static bool s_FocusSent, s_Quit;

        internal class InvokeEntry { public MonoBehaviour owner; public string method; public float due, repeat; public int frame; }

        // —— 主机 / 测试用的钩子 ——

        /// <summary>全新的世界：销毁所有物体，清空输入、时间、场景和 PlayerPrefs 缓存，设置数据目录和屏幕大小</summary>
        public static void Init(string dataPath, int width = 1280, int height = 720)
        {
            foreach (var go in s_Objects.ToArray()) MarkDestroyed(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_PendingDestroy.Clear();
            s_Building = 0; s_InFrame = false; s_FixedAccum = 0f; s_FocusSent = s_Quit = false;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Screen.SetResolution(width, height, false);
            Application.dataPath = Application.persistentDataPath = dataPath;
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        /// <summary>跑一帧：时间、FixedUpdate、物理、Update、协程和 Invoke、LateUpdate、帧尾</summary>
        public static void RunFrame()
        {
            s_InFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                if (!s_FocusSent) { s_FocusSent = true; foreach (var b in s_Behaviours.ToArray()) if (b.m_OnEnabled) Call(b, "OnApplicationFocus", true); }
                StartPass();
                s_FixedAccum += Time.deltaTime;
                int steps = 0;
                // At most five fixed steps run per frame, and after a fifth step any leftover time
                // is dropped. With timeScale 10, deltaTime is 0.2, which is ten steps' worth; five
                // run and the rest is lost. Unity limits catch-up through Time.maximumDeltaTime
                // instead.
                while (s_FixedAccum >= Time.fixedDeltaTime - 1e-6f && steps++ < 5)
                {
                    s_FixedAccum -= Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    CallAll("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                    Time.s_InFixed = false;
                }
                if (steps >= 5) s_FixedAccum = 0f;
                StartPass();
                CallAll("Update");
                RunInvokes();
                RunCoroutines(null);
                CallAll("LateUpdate");
                RunCoroutines(typeof(WaitForEndOfFrame));
                EndOfFrame();
            }
            finally { Time.s_InFixed = false; s_InFrame = false; }
        }

        public static void PressKey(KeyCode key) => Input.Queue(key, true, false);
        public static void ReleaseKey(KeyCode key) => Input.Queue(key, false, false);
        public static void TapKey(KeyCode key) => Input.Queue(key, true, true);
        public static void SetMousePosition(Vector3 position) => Input.s_MousePosition = position;
        public static void PressMouse(int button) => PressKey(KeyCode.Mouse0 + button);
        public static void ReleaseMouse(int button) => ReleaseKey(KeyCode.Mouse0 + button);

        /// <summary>像预制体一样搭一个物体（含序列化字段的子物体），放进场景</summary>
        public static GameObject BuildObject(string name, params Type[] components)
        {
            GameObject go;
            s_Building++;
            try { go = Resources.Build(name, components); }
            finally { s_Building--; }
            MakeLive(go);
            return go;
        }

        /// <summary>退出：所有脚本收到 OnApplicationQuit（每个世界一次）</summary>
        public static void Quit()
        {
            if (s_Quit) return;
            s_Quit = true;
            foreach (var b in s_Behaviours.ToArray()) if (!b.m_Destroyed) Call(b, "OnApplicationQuit");
        }

        public static IEnumerable<GameObject> RootObjects => s_Objects.FindAll(go => !go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null));

        // —— 生命周期 ——

        internal static int RootIndex(Transform t) => s_Objects.FindAll(go => ReferenceEquals(go.m_Transform.m_Parent, null)).IndexOf(t.gameObject);

        /// <summary>把搭好的（资源状态的）物体树放进场景并走 Awake/OnEnable</summary>
        internal static void MakeLive(GameObject root)
        {
            var tree = Tree(root);
            foreach (var go in tree) if (!go.m_Live) { go.m_Live = true; s_Objects.Add(go); }
            foreach (var go in tree) SyncObject(go);
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g) { list.Add(g); foreach (var c in g.m_Transform.m_Children.ToArray()) Walk(c.gameObject); }
            Walk(root);
            return list;
        }

        internal static void SyncTree(GameObject root)
        {
            foreach (var go in Tree(root))
            {
                SyncObject(go);
                if (!go.activeInHierarchy) s_Coroutines.ForEach(co => { if (!IsNull(co.owner) && ReferenceEquals(co.owner.m_GameObject, go)) co.done = true; });
            }
        }
        static bool IsNull(Object o) => Object.IsNull(o);

        static void SyncObject(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb) Sync(mb);
        }

        /// <summary>按物体和脚本的状态补上 Awake、OnEnable 或 OnDisable</summary>
        internal static void Sync(MonoBehaviour b)
        {
            GameObject go = b.m_GameObject;
            if (b.m_Destroyed || go == null || !go.m_Live) return;
            if (!b.m_Awoken && go.activeInHierarchy)
            {
                b.m_Awoken = true;
                s_Behaviours.Add(b);
                Call(b, "Awake");
            }
            bool on = b.m_Awoken && !b.m_Destroyed && b.m_Enabled && go.activeInHierarchy;
            if (on && !b.m_OnEnabled) { b.m_OnEnabled = true; Call(b, "OnEnable"); }
            else if (!on && b.m_OnEnabled) { b.m_OnEnabled = false; Call(b, "OnDisable"); }
        }

        static void StartPass()
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_OnEnabled && !b.m_Started && !b.m_Destroyed) { b.m_Started = true; Call(b, "Start"); }
        }

        static void CallAll(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_OnEnabled && b.m_Started && !b.m_Destroyed) Call(b, message);
        }

        // —— 反射调用消息 ——
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>脚本自己（含基类、私有）的方法；argCount=1 时也接受无参方法</summary>
        internal static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount) { best = m; break; }
                    if (n == 0 && argCount == 1) best = m;
                }
            return s_Methods[key] = best;
        }

        internal static bool Call(MonoBehaviour b, string message, object arg = null)
        {
            var m = FindMessage(b.GetType(), message, arg == null ? 0 : 1);
            if (m == null) return false;
            Invoke(b, m, arg);
            return true;
        }

        /// <summary>SendMessage：有参数就传，方法无参时不传</summary>
        internal static bool Send(MonoBehaviour b, string message, object arg)
        {
            var m = FindMessage(b.GetType(), message, 1) ?? FindMessage(b.GetType(), message, 0);
            if (m == null) return false;
            Invoke(b, m, arg);
            return true;
        }

        static void Invoke(MonoBehaviour b, MethodInfo m, object arg)
        {
            try
            {
                object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator is started as a coroutine here,
                // including Awake and Update; Unity does this only for some messages, such as
                // Start.
                if (r is IEnumerator e && !b.m_Destroyed) b.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogScriptException(ex.InnerException ?? ex); }
            catch (Exception ex) { Debug.LogScriptException(ex); }
        }

        // —— Invoke（最早在下一帧）和协程 ——
        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (IsNull(e.owner)) { s_Invokes.Remove(e); continue; }
                if (Time.time < e.due || Time.frameCount <= e.frame || !s_Invokes.Contains(e)) continue;
                if (e.repeat > 0f) e.due += e.repeat; else s_Invokes.Remove(e);
                if (!Call(e.owner, e.method)) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        /// <summary>kind=null：等下一帧、等时间、等另一个协程的；否则只跑在等这个类型的</summary>
        static void RunCoroutines(Type kind)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.done || IsNull(co.owner)) { co.done = true; s_Coroutines.Remove(co); continue; }
                bool ready;
                if (kind != null) ready = co.wait != null && co.wait.GetType() == kind;
                else if (co.wait is WaitForSeconds) ready = Time.frameCount > co.waitFrame && Time.time >= co.resumeAt;
                else if (co.wait is Coroutine other) ready = other.done;
                else ready = co.wait == null && Time.frameCount > co.waitFrame;
                if (ready) Step(co);
                if (co.done) s_Coroutines.Remove(co);
            }
        }

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0 || IsNull(co.owner)) { co.done = true; return; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { co.done = true; Debug.LogScriptException(ex); return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                object cur = top.Current;
                co.wait = null;
                co.waitFrame = Time.frameCount;
                switch (cur)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case WaitForSeconds ws: co.wait = ws; co.resumeAt = Time.time + ws.m_Seconds; return;
                    case WaitForEndOfFrame _:
                    case Coroutine _: co.wait = cur; return;
                    // Every other yielded value is treated like null and resumes after Update on a
                    // later frame; Unity gives WaitForFixedUpdate its own resume point after
                    // FixedUpdate.
                    default: return;
                }
            }
        }

        // —— 帧尾：销毁、换场景 ——
        static void EndOfFrame()
        {
            SceneManagement.SceneManager.RunPending(); // 换场景时（sceneLoaded 里）调用的 Destroy 也在这一帧完成
            for (int guard = 0; guard < 10 && s_PendingDestroy.Count > 0; guard++)
            {
                var due = s_PendingDestroy.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0) break;
                s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go);
                foreach (var g in tree)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, "OnDisable"); }
                foreach (var g in tree)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
                go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
                foreach (var g in tree) MarkDestroyed(g);
            }
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    if (mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    s_Behaviours.Remove(mb);
                }
                comp.m_GameObject?.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            s_Objects.Remove(go);
            foreach (var c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
            }
        }
    }
}
