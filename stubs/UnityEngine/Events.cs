// Stand-in for UnityEngine.Events (Unity's UnityEvent/UnityAction): listeners wired by the scene (persistent) and added by code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Serializable, so that Instantiate gives each clone its own lists.
    [Serializable]
    public abstract class UnityEventBase
    {
        private interface IBound { void Run(); }

        // A scene-wired call on an object; Instantiate points the target at the clone.
        [Serializable]
        private class Bound<T> : IBound where T : Object
        {
            public T target;
            public UnityAction<T> call;
            public void Run() { call(target); }
        }

        private List<object> _persistent = new List<object>();
        private List<Delegate> _runtime = new List<Delegate>();

        // Host hooks: listeners the scene wires; RemoveAllListeners keeps them.
        public void AddPersistentListener(UnityAction call) { _persistent.Add(call); }
        public void AddPersistentListener<T>(T target, UnityAction<T> call) where T : Object { _persistent.Add(new Bound<T> { target = target, call = call }); }
        protected void AddPersistent(Delegate call) { _persistent.Add(call); }
        protected void Add(Delegate call) { _runtime.Add(call); }
        protected void Remove(Delegate call) { _runtime.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { _runtime.Clear(); }

        // Persistent calls first, then runtime ones; a snapshot, so listeners may change the lists while running.
        protected Delegate[] Calls()
        {
            List<Delegate> calls = new List<Delegate>();
            foreach (object p in _persistent) calls.Add(p as Delegate ?? (UnityAction)((IBound)p).Run);
            calls.AddRange(_runtime);
            return calls.ToArray();
        }

        // As in Unity, a listener that throws is logged and the others still run.
        protected static void Run(Action call)
        {
            try { call(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (Delegate d in Calls()) if (d is UnityAction a) Run(() => a()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls())
            {
                if (d is UnityAction<T0> a) Run(() => a(arg0));
                else if (d is UnityAction b) Run(() => b());
            }
        }
    }
}
