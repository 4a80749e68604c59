// Stand-in for the Unity engine's UI: UnityEvent/UnityAction, listeners kept and invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
        protected void Remove(Delegate d) { m_Calls.RemoveAll(c => c.Equals(d)); }
        protected Delegate[] Calls() { return m_Calls.ToArray(); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        // The call the prefab itself wires (a persistent listener): the named method of the named component on the target or above it, with the prefab's int argument if any.
        internal Component m_Target;
        internal string m_Type, m_Method;
        internal object[] m_Args;
        protected void InvokePersistent()
        {
            if (m_Method == null) return;
            Component c = m_Target.GetComponentInParent(typeof(UnityEventBase).Assembly.GetType(m_Type, true));
            c.GetType().GetMethod(m_Method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(c, m_Args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }
}
