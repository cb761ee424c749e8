// Stand-in for Unity (UnityEngine.Events): UnityEvent with runtime listeners and persistent (inspector) listeners
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
        [Serializable]
        class PersistentCall {
            public Object target;
            public string methodName;
            public object argument; // constant set in the inspector; null = pass the event's arguments
        }

        [SerializeField] List<PersistentCall> persistentCalls = new List<PersistentCall>();
        readonly List<Delegate> listeners = new List<Delegate>();

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }

        // host side: what wiring a listener in the inspector does
        public void AddPersistentListener(Object target, string methodName, object argument = null) {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        protected void AddDelegate(Delegate d) { listeners.Add(d); }

        protected void InvokeAll(object[] args) {
            foreach (var call in persistentCalls.ToArray()) {
                if (call.target == null) continue;
                var callArgs = call.argument != null ? new[] { call.argument } : args;
                var m = FindMethod(call.target.GetType(), call.methodName, callArgs) ?? FindMethod(call.target.GetType(), call.methodName, new object[0]);
                if (m == null) { Debug.LogError("UnityEvent: " + call.target.GetType().Name + "." + call.methodName + " not found"); continue; }
                try { m.Invoke(call.target, m.GetParameters().Length == 0 ? null : callArgs); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
            foreach (var d in listeners.ToArray())
                try { d.DynamicInvoke(args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
        }

        static MethodInfo FindMethod(Type type, string name, object[] args) {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    var ps = m.GetParameters();
                    if (m.Name == name && ps.Length == args.Length && ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok)) return m;
                }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }
}
