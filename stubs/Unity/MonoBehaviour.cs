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

        // —— Invoke ——
        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, 0f);
        void AddInvoke(string methodName, float time, float repeat)
        {
            StandIn.s_Invokes.Add(new StandIn.InvokeEntry { owner = this, method = methodName, due = Time.time + time, repeat = repeat, frame = Time.frameCount });
        }

        // —— 协程 ——
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            StandIn.s_Coroutines.Add(co);
            StandIn.Step(co);
            return co;
        }
    }

    public class YieldInstruction { }

    /// <summary>正在运行的协程（嵌套的 IEnumerator 放在栈里）</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
}
