// Stand-in for UnityEngine.Events (UnityEvent, UnityAction), written for this project's host; not
// Unity's code. Listeners added in code are runtime listeners: a clone made by Instantiate does not
// get them. Persistent listeners (what a scene's inspector wires, added by the host with
// AddPersistentListener) are copied with the object and point at the clone's own components.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    // A listener the scene wires: target.methodName(), with no argument.
    [Serializable]
    public class PersistentCall {
        public Object target;
        public string methodName;

        internal void Invoke() {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) { m.Invoke(target, null); return; }
            }
            Debug.LogError("UnityEvent: " + target.GetType().Name + " has no method " + methodName);
        }
    }

    [Serializable]
    public abstract class UnityEventBase {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // What the inspector does: calls target.methodName().
        public void AddPersistentListener(Object target, string methodName) {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        protected void InvokePersistent() {
            foreach (PersistentCall c in m_PersistentCalls.ToArray()) {
                try { c.Invoke(); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        // Removes the listeners added in code; persistent ones stay, as in Unity.
        public abstract void RemoveAllListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        private List<UnityAction> m_Calls = new List<UnityAction>();

        public UnityEvent() { }

        public void AddListener(UnityAction call) { if (call != null) m_Calls.Add(call); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }

        // Persistent listeners first, then those added in code, each called once in order. An
        // exception goes to the caller, as in Unity (the event system reports it).
        public void Invoke() {
            InvokePersistent();
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }
}
