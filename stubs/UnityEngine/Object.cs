// Stand-in for Unity (UnityEngine): Object base (null semantics of destroyed objects, Destroy, Instantiate, FindObjectOfType)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        static int nextId;
        int id;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public int GetInstanceID() { if (id == 0) id = ++nextId; return id; }
        public override int GetHashCode() { return GetInstanceID(); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object x, Object y) { bool dx = Dead(x), dy = Dead(y); return dx || dy ? dx && dy : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !Dead(exists); }

        public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }
        public static void DestroyObject(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }
        /// <summary>
        /// The body is empty, so nothing is kept through a scene load in this stub, whereas Unity
        /// keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) {
            var found = new List<Object>();
            foreach (var go in Engine.Objects.ToArray()) {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        internal Object CloneShallow() {
            var copy = (Object)MemberwiseClone();
            copy.id = 0;
            return copy;
        }
    }

    /// <summary>
    /// This derives from Exception here, while Unity's class derives from SystemException, so a
    /// catch of SystemException misses this one.
    /// </summary>
    public class MissingComponentException : Exception {
        public MissingComponentException(string message) : base(message) { }
    }

    // Copies objects the way Instantiate and Unity's serializer do.
    internal static class Cloner {
        static readonly object Skip = new object();
        static readonly Assembly Engine_ = typeof(Object).Assembly;
        static readonly Type[] CoreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(root, null, map);
            copy.name = root.name + "(Clone)";
            if (place) { copy.transform.position = position; copy.transform.rotation = rotation; }
            foreach (var pair in map) if (pair.Key is Component c) CopyComponent(c, (Component)pair.Value, map);
            Engine.Objects.AddRange(map.Values.OfType<GameObject>());
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
            var go = new GameObject(src.name, src.transform is RectTransform, false);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfField = src.activeSelf;
            map[src] = go; map[src.transform] = go.transform;
            var t = go.transform;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            t.localPos = src.transform.localPos; t.localRot = src.transform.localRot; t.localScl = src.transform.localScl;
            foreach (var c in src.components) {
                if (c is Transform) continue;
                var nc = (Component)New(c.GetType());
                nc.go = go; go.components.Add(nc); map[c] = nc;
            }
            foreach (var child in src.transform.children) CopyTree(child.gameObject, t, map);
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map) {
            if (src is Behaviour b) ((Behaviour)dst).enabledField = b.enabledField;
            CopyMembers(src, dst, src.GetType(), map, 0);
        }

        // Project types: serialized fields. Engine stand-in types: public settable state.
        static void CopyMembers(object src, object dst, Type type, Dictionary<Object, Object> map, int depth) {
            for (var t = type; t != null && Array.IndexOf(CoreTypes, t) < 0 && t != typeof(object); t = t.BaseType) {
                const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                if (t.Assembly == Engine_ && typeof(Object).IsAssignableFrom(t)) {
                    foreach (var f in t.GetFields(F)) {
                        if (f.IsInitOnly) continue;
                        var v = CopyValue(f.GetValue(src), map, depth, true);
                        if (v != Skip) f.SetValue(dst, v);
                    }
                    continue;
                }
                foreach (var f in t.GetFields(F)) {
                    if (!IsSerialized(f)) continue;
                    var v = CopyValue(f.GetValue(src), map, depth, false);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static bool IsSerialized(FieldInfo f) {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static bool SerializableClass(Type t) {
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return !t.IsAbstract;
            var serializable = false; // a class deriving from a serializable base (e.g. RAIN's motors) is copied too
            for (var b = t; b != null && !serializable; b = b.BaseType) serializable = b.IsSerializable && b != typeof(object);
            return serializable && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.FullName ?? "").StartsWith("System."); // framework collections like Dictionary are not Unity-serializable
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool engineState) {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // A struct value is copied whole here, private fields and non-serializable struct
            // types included, while Unity's serializer copies only the serialized fields of
            // [Serializable] structs and leaves other structs at their defaults.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 8) return Skip;
            if (v is Array a) {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth + 1, engineState); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var ne = CopyValue(e, map, depth + 1, engineState); nl.Add(ne == Skip ? null : ne); }
                return nl;
            }
            if (SerializableClass(t)) {
                var n = New(t);
                CopyMembers(v, n, t, map, depth + 1);
                return n;
            }
            if (engineState && (v is ICollection)) return Activator.CreateInstance(t); // engine-private bookkeeping starts fresh
            return engineState ? v : Skip;
        }

        internal static object New(Type t) {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static Object CloneAsset(Object original) {
            var t = original.GetType();
            Object copy;
            if (t.Assembly == Engine_) {
                copy = original.CloneShallow();
                foreach (var f in AllFields(t)) {
                    var v = f.GetValue(copy);
                    if (v is Array a) f.SetValue(copy, a.Clone());
                    else if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
                }
            } else {
                copy = (Object)New(t);
                CopyMembers(original, copy, t, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            }
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static IEnumerable<FieldInfo> AllFields(Type type) {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
        }

        // What Unity's serializer gives a fresh object: serializable class fields, arrays and lists made, strings "".
        internal static void FillDefaults(object obj, int depth = 0) {
            for (var t = obj.GetType(); t != null && t.Assembly != Engine_; t = t.BaseType) {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!IsSerialized(f) || f.GetValue(obj) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (SerializableClass(ft) && depth < 7) { var n = New(ft); FillDefaults(n, depth + 1); f.SetValue(obj, n); }
                }
            }
        }
    }
}
