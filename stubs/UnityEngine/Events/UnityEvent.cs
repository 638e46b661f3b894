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
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum PersistentListenerMode { Void, Object, Int, Float, String, Bool }

    [Serializable]
    public class PersistentCall {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public Object objectArgument;
        public int intArgument;
        public float floatArgument;
        public string stringArgument;
        public bool boolArgument;

        object Argument() {
            switch (mode) {
                case PersistentListenerMode.Object: return objectArgument;
                case PersistentListenerMode.Int: return intArgument;
                case PersistentListenerMode.Float: return floatArgument;
                case PersistentListenerMode.String: return stringArgument;
                case PersistentListenerMode.Bool: return boolArgument;
                default: return null;
            }
        }

        internal void Invoke() {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            object arg = Argument();
            int count = mode == PersistentListenerMode.Void ? 0 : 1;
            for (Type t = target.GetType(); t != null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != count) continue;
                    if (count == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                    m.Invoke(target, count == 0 ? null : new[] { arg });
                    return;
                }
            }
            // A property setter, as the inspector allows.
            PropertyInfo p = target.GetType().GetProperty(methodName, BindingFlags.Instance | BindingFlags.Public);
            if (p != null && p.CanWrite && count == 1) { p.SetValue(target, arg); return; }
            Debug.LogError("UnityEvent: " + target.GetType().Name + " has no method " + methodName);
        }
    }

    [Serializable]
    public abstract class UnityEventBase {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public int GetPersistentEventCount() { return m_PersistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return m_PersistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return m_PersistentCalls[index].methodName; }

        // What the inspector does: calls target.methodName(), or with one fixed argument.
        public void AddPersistentListener(Object target, string methodName) { AddCall(target, methodName, PersistentListenerMode.Void, c => { }); }
        public void AddPersistentListener(Object target, string methodName, int argument) { AddCall(target, methodName, PersistentListenerMode.Int, c => c.intArgument = argument); }
        public void AddPersistentListener(Object target, string methodName, float argument) { AddCall(target, methodName, PersistentListenerMode.Float, c => c.floatArgument = argument); }
        public void AddPersistentListener(Object target, string methodName, string argument) { AddCall(target, methodName, PersistentListenerMode.String, c => c.stringArgument = argument); }
        public void AddPersistentListener(Object target, string methodName, bool argument) { AddCall(target, methodName, PersistentListenerMode.Bool, c => c.boolArgument = argument); }
        public void AddPersistentListener(Object target, string methodName, Object argument) { AddCall(target, methodName, PersistentListenerMode.Object, c => c.objectArgument = argument); }
        void AddCall(Object target, string methodName, PersistentListenerMode mode, Action<PersistentCall> set) {
            PersistentCall c = new PersistentCall { target = target, methodName = methodName, mode = mode };
            set(c);
            m_PersistentCalls.Add(c);
        }
        public void RemoveAllPersistentListeners() { m_PersistentCalls.Clear(); }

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
        public void RemoveListener(UnityAction call) { m_Calls.RemoveAll(c => c.Equals(call)); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }
        public int listenerCount { get { return m_Calls.Count; } }

        // Persistent listeners first, then those added in code, each called once in order. An
        // exception goes to the caller, as in Unity (the event system reports it).
        public void Invoke() {
            InvokePersistent();
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        private List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { if (call != null) m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.RemoveAll(c => c.Equals(call)); }
        public override void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke(T0 arg0) {
            InvokePersistent();
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
