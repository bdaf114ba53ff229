// Unity 替身 (stand-in): not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>脚本基类。生命周期消息（Awake、Start、Update…）由 StandIn 按反射调用</summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_OnEnabled, m_Started;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // —— Invoke ——
        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate > 0f ? repeatRate : 0.0001f);
        void AddInvoke(string methodName, float time, float repeat)
        {
            StandIn.s_Invokes.Add(new StandIn.InvokeEntry { owner = this, method = methodName, due = Time.time + time, repeat = repeat, frame = Time.frameCount });
        }
        public void CancelInvoke() => StandIn.s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, this));
        public void CancelInvoke(string methodName) => StandIn.s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, this) && e.method == methodName);
        public bool IsInvoking() => StandIn.s_Invokes.Exists(e => ReferenceEquals(e.owner, this));
        public bool IsInvoking(string methodName) => StandIn.s_Invokes.Exists(e => ReferenceEquals(e.owner, this) && e.method == methodName);

        // —— 协程 ——
        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = StandIn.FindMessage(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = m.Invoke(this, value == null ? null : new[] { value }) as IEnumerator;
            return Start(routine, methodName);
        }
        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, root = routine, methodName = methodName };
            co.stack.Push(routine);
            StandIn.s_Coroutines.Add(co);
            StandIn.Step(co);
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { foreach (var co in StandIn.s_Coroutines) if (ReferenceEquals(co.owner, this) && ReferenceEquals(co.root, routine)) co.done = true; }
        public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true; }
        public void StopCoroutine(string methodName) { foreach (var co in StandIn.s_Coroutines) if (ReferenceEquals(co.owner, this) && co.methodName == methodName) co.done = true; }
        public void StopAllCoroutines() { foreach (var co in StandIn.s_Coroutines) if (ReferenceEquals(co.owner, this)) co.done = true; }
    }

    public class YieldInstruction { }

    /// <summary>正在运行的协程（嵌套的 IEnumerator 放在栈里）</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;        // null=下一帧；WaitForSeconds；WaitForEndOfFrame；Coroutine
        internal float resumeAt;
        internal int waitFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_Until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }
}
