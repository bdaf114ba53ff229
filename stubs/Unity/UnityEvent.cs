// Unity 替身 (stand-in): not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>运行时监听者的列表（Instantiate 不复制它们，和 Unity 一样）</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;

        protected void Add(Delegate call) { if (call != null) Calls.Add(call); }
        List<Delegate> Calls { get { return calls ?? (calls = new List<Delegate>()); } }

        // 调用时复制一份：监听者在回调里增删不影响这一次
        protected Delegate[] Snapshot() { return Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        /// <summary>
        /// Only runtime listeners are called; Unity's UnityEvent also invokes the persistent
        /// listeners set in the Inspector.
        /// </summary>
        public void Invoke() { foreach (var d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
