// Stand-in for UnityEngine.Events (Unity engine, not available here): UnityAction delegates and UnityEvents with real listener lists.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private readonly List<Delegate> m_PersistentCalls = new List<Delegate>();
        [NonSerialized] private readonly List<Delegate> m_Calls = new List<Delegate>();

        // Listeners added while a scene is built stand for those the scene sets in the inspector: persistent, they stay
        // through RemoveListener and RemoveAllListeners, which act on the listeners added at run time.
        protected void AddCall(Delegate call) { if (call != null) (Stubs.Engine.Building ? m_PersistentCalls : m_Calls).Add(call); }
        protected void RemoveCall(Delegate call) { m_Calls.Remove(call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        // A copy, so a listener may add or remove listeners while the event runs.
        protected Delegate[] GetCalls() { return m_PersistentCalls.Concat(m_Calls).ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction c in GetCalls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in GetCalls()) c(arg0); }
    }
}
