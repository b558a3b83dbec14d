// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvents that keep their runtime listeners and call them on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so a cloned event starts without them.
        [NonSerialized]
        private List<Delegate> calls;

        private List<Delegate> Calls
        {
            get { return calls ??= new List<Delegate>(); }
        }

        protected void Add(Delegate call)
        {
            Calls.Add(call);
        }

        protected void Remove(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        /// <summary>
        /// Only runtime listeners exist here; in Unity, persistent listeners set in the Inspector
        /// survive this call.
        /// </summary>
        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // A listener added or removed while the event runs takes effect from the next Invoke.
        protected void Each<T>(Action<T> invoke) where T : Delegate
        {
            foreach (var call in Calls.ToArray())
            {
                invoke((T)call);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Each<UnityAction>(c => c()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Each<UnityAction<T0>>(c => c(arg0)); }
    }

    /// <summary>
    /// These three events have no Invoke here, so their listeners are kept but never called;
    /// Unity's versions can be invoked with their arguments.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { Remove(call); }
    }
}
