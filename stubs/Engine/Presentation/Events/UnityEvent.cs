// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): listeners run in order on Invoke.
// Persistent (inspector) calls are listeners the host adds through AddPersistentListener: they run first and are
// copied by Instantiate (pointed at the clone's own objects); AddListener calls are runtime only, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> persistentCalls = new List<Delegate>();
        [NonSerialized] private List<Delegate> runtimeCalls = new List<Delegate>();

        private List<Delegate> Persistent => persistentCalls ??= new List<Delegate>();

        private List<Delegate> Runtime => runtimeCalls ??= new List<Delegate>();

        internal void AddPersistentCall(Delegate call)
        {
            if (call != null)
            {
                Persistent.Add(call);
            }
        }

        internal void AddCall(Delegate call)
        {
            if (call != null)
            {
                Runtime.Add(call);
            }
        }

        internal void RemoveCall(Delegate call)
        {
            Runtime.RemoveAll(c => c.Equals(call));
        }

        // A snapshot, so listeners added or removed during Invoke take effect on the next Invoke.
        internal Delegate[] Snapshot()
        {
            List<Delegate> all = new List<Delegate>(Persistent);
            all.AddRange(Runtime);
            return all.ToArray();
        }

        // Removes the runtime listeners; persistent calls stay, as in the engine.
        public void RemoveAllListeners()
        {
            Runtime.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        // Host hook: a call set in the inspector.
        internal void AddPersistentListener(UnityAction call) => AddPersistentCall(call);

        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        // Host hook: a call set in the inspector.
        internal void AddPersistentListener(UnityAction<T0> call) => AddPersistentCall(call);

        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
