// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent, which keeps its listeners and calls them on Invoke;
// and UnityEditor.Events.UnityEventTools, which sets a listener in the scene (persistent), as the host's scenes do.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Listeners added in code are not serialized in Unity, so Instantiate does not copy them: they are kept
        // outside the event's fields, which the clone copies.
        private static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> s_Calls = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();
        private List<Delegate> m_Calls { get { return s_Calls.GetOrCreateValue(this); } }

        protected void AddCall(Delegate call) { m_Calls.Add(call); }
        protected void RemoveCall(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }
        public void RemoveAllListeners() { m_Calls.Clear(); }
        // A snapshot: listeners added or removed during Invoke count from the next Invoke.
        protected Delegate[] Calls() { return m_Calls.ToArray(); }

        // Listeners set in the scene are serialized with the event: a clone keeps them, an object argument inside
        // the cloned tree pointing at its clone. Unity calls them before the ones added in code.
        [Serializable]
        class PersistentCall
        {
            public Delegate m_Call;
            public Object m_Argument;
        }
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Delegate call, Object argument) { m_PersistentCalls.Add(new PersistentCall { m_Call = call, m_Argument = argument }); }
        protected void InvokePersistent()
        {
            foreach (PersistentCall p in m_PersistentCalls.ToArray()) p.m_Call.DynamicInvoke(p.m_Argument);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction call in Calls()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokePersistent(); foreach (UnityAction<T0> call in Calls()) call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(); foreach (UnityAction<T0, T1> call in Calls()) call(arg0, arg1); }
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddObjectPersistentListener<T>(UnityEngine.Events.UnityEventBase unityEvent, UnityEngine.Events.UnityAction<T> call, T argument) where T : UnityEngine.Object
        {
            unityEvent.AddPersistentCall(call, argument);
        }
    }
}
