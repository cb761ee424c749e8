// Stand-in for Unity (UnityEngine): the host frame loop (not Unity API) - messages, coroutines, Invoke timers, destroy queue
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Engine {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> destroyLater = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static int phase, fixedStep;

        class Timer { public MonoBehaviour owner; public string method; public double due; }

        public static void Step(float dt = 1f / 60f) {
            Time.BeginFrame(dt);
            while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-7 && Time.fixedDeltaTime > 0) {
                Time.fixedTimeD += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                fixedStep++;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                RunRoutines(Wait.FixedUpdate);
                Time.inFixedStep = false;
            }
            // Start runs here, after this frame's fixed steps, so a behaviour added since the last
            // frame gets no FixedUpdate until a later frame. Unity calls Start before a script's
            // first FixedUpdate.
            RunStarts();
            Broadcast("Update");
            RunRoutines(Wait.Frame);
            RunInvokes();
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            Broadcast("OnGUI");
            RunRoutines(Wait.EndOfFrame);
            RunDestroyQueue();
            Input.EndFrame();
        }

        public static void Run(float seconds, float dt = 1f / 60f) {
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < frames; i++) Step(dt);
        }

        public static void Reset() {
            foreach (var go in Objects.ToArray()) if (go.transform.parentT == null) DestroyNow(go);
            Objects.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); destroyLater.Clear();
            Time.Reset(); Input.Reset(); GUI.Reset(); Physics.Reset(); Screen.SetResolution(1280, 720, false); Screen.lockCursor = false;
            Application.Reset(); Resources.ClearCache(); PlayerPrefs.Unload(); Debug.BreakCount = 0; Random.seed = 0;
        }

        // ---- messages ----
        static IEnumerable<Behaviour> Live() {
            foreach (var go in Objects.ToArray()) {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray()) if (c is Behaviour b) yield return b;
            }
        }

        internal static void Broadcast(string message) {
            foreach (var b in Live().ToList())
                if (b.started && b.enabledField && !b.destroyed && b.go.activeInHierarchy) Call(b, message);
        }

        static void RunStarts() {
            for (int pass = 0; pass < 10; pass++) {
                var pending = Live().Where(b => b.awoken && !b.started && b.enabledField).ToList();
                if (pending.Count == 0) return;
                foreach (var b in pending) {
                    if (b.started || b.destroyed || !b.enabledField || !b.go.activeInHierarchy) continue;
                    b.started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Awaken(Behaviour b) {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
            if (!b.destroyed && b.enabledField && b.go.activeInHierarchy) Call(b, "OnEnable");
        }

        // go has just become active in the hierarchy
        internal static void Activate(GameObject go) {
            foreach (var g in go.Tree(false).ToList())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && !b.destroyed && g.activeInHierarchy) {
                        if (!b.awoken) Awaken(b);
                        else if (b.enabledField) Call(b, "OnEnable");
                    }
        }

        // go is about to become inactive in the hierarchy
        internal static void Deactivate(GameObject go) {
            foreach (var g in go.Tree(false).ToList())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.awoken && !b.destroyed) {
                        if (b.enabledField) Call(b, "OnDisable");
                        if (b is MonoBehaviour m) StopCoroutines(m, r => true);
                    }
        }

        static MethodInfo[] Methods(Type type, string name) {
            var key = (type, name);
            if (methods.TryGetValue(key, out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
            return methods[key] = list.ToArray();
        }

        static MethodInfo Pick(MethodInfo[] candidates, object[] args) {
            foreach (var m in candidates) {
                var ps = m.GetParameters();
                if (ps.Length == args.Length && (args.Length == 0 || args[0] == null ? !ps.Any(p => p.ParameterType.IsValueType) : ps[0].ParameterType.IsInstanceOfType(args[0]))) return m;
            }
            return args.Length > 0 ? candidates.FirstOrDefault(m => m.GetParameters().Length == 0) : null;
        }

        // Calls a message by reflection on any access level; an IEnumerator result runs as a coroutine.
        internal static bool Call(Behaviour b, string name, params object[] args) {
            var m = Pick(Methods(b.GetType(), name), args);
            if (m == null) return false;
            Invoke(b, m, args);
            return true;
        }

        static object Invoke(Behaviour b, MethodInfo m, object[] args) {
            object result;
            try { result = m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.Exception(e.InnerException ?? e); return null; }
            if (result is IEnumerator e2 && b is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator)) { StartCoroutine(mb, e2); return null; }
            return result;
        }

        internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options) {
            bool received = false;
            var args = value == null ? new object[0] : new[] { value };
            foreach (var go in targets)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour b && !b.destroyed) received |= Call(b, name, args);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) return null;
            if (owner.destroyed || !owner.go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            routines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co) {
            if (co.done) return;
            object current;
            try {
                if (!co.routine.MoveNext()) { Finish(co); return; }
                current = co.routine.Current;
            } catch (Exception e) { Debug.Exception(e); Finish(co); return; }
            if (co.done) return; // stopped from inside
            co.frame = Time.frameCount; co.phase = phase; co.fixedStep = fixedStep; co.child = null;
            if (current is WaitForSeconds w) { co.wait = Wait.Seconds; co.until = Time.timeD + w.seconds; }
            else if (current is WaitForFixedUpdate) co.wait = Wait.FixedUpdate;
            else if (current is WaitForEndOfFrame) co.wait = Wait.EndOfFrame;
            else if (current is Coroutine c && !c.done) { co.wait = Wait.Child; co.child = c; }
            else if (current is IEnumerator nested) {
                var c2 = StartCoroutine(co.owner, nested);
                if (c2 != null && !c2.done) { co.wait = Wait.Child; co.child = c2; } else co.wait = Wait.Frame;
            } else co.wait = Wait.Frame;
        }

        static void Finish(Coroutine co) {
            co.done = true;
            routines.Remove(co);
            foreach (var parent in routines.Where(r => r.wait == Wait.Child && r.child == co).ToList()) Advance(parent);
        }

        static void RunRoutines(Wait when) {
            phase++;
            foreach (var co in routines.ToList()) {
                if (co.done) continue;
                bool ready;
                switch (co.wait) {
                    case Wait.Frame: ready = when == Wait.Frame && Time.frameCount > co.frame; break;
                    case Wait.Seconds: ready = when == Wait.Frame && Time.frameCount > co.frame && Time.timeD >= co.until; break;
                    case Wait.FixedUpdate: ready = when == Wait.FixedUpdate && fixedStep > co.fixedStep; break;
                    case Wait.EndOfFrame: ready = when == Wait.EndOfFrame && phase > co.phase; break;
                    default: ready = false; break;
                }
                if (ready) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match) {
            foreach (var co in routines.Where(r => ReferenceEquals(r.owner, owner) && match(r)).ToList()) { co.done = true; routines.Remove(co); }
        }

        // ---- Invoke timers (scaled time) ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time) {
            invokes.Add(new Timer { owner = owner, method = method, due = Time.timeD + time });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method) {
            invokes.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));
        }
        static void RunInvokes() {
            foreach (var t in invokes.OrderBy(x => x.due).ToList()) {
                if (!invokes.Contains(t) || Time.timeD < t.due) continue;
                invokes.Remove(t);
                if (!Call(t.owner, t.method)) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t) {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (t > 0) destroyLater.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
            else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void RunDestroyQueue() {
            foreach (var p in destroyLater.Where(p => Time.timeD >= p.Value).ToList()) { destroyLater.Remove(p); QueueDestroy(p.Key, 0); }
            for (int pass = 0; pass < 10 && destroyQueue.Count > 0; pass++) {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj) {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is Transform tr) obj = tr.gameObject;
            if (obj is GameObject go) {
                var tree = go.Tree().ToList();
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in tree) foreach (var c in g.components.ToArray()) EndComponent(c);
                foreach (var g in tree) { g.destroyed = true; Objects.Remove(g); }
                go.transform.parentT?.children.Remove(go.transform);
            } else if (obj is Component comp) {
                if (comp is Behaviour b && b.awoken && b.enabledField && comp.go.activeInHierarchy) Call(b, "OnDisable");
                EndComponent(comp);
                comp.go.components.Remove(comp);
            } else obj.destroyed = true;
        }

        static void EndComponent(Component c) {
            if (c is Behaviour b && b.awoken && !c.destroyed) Call(b, "OnDestroy");
            if (c is MonoBehaviour m) { StopCoroutines(m, r => true); CancelInvoke(m, null); }
            c.destroyed = true;
        }
    }
}
