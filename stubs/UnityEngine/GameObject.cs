// Stand-in for Unity (UnityEngine): GameObject (components, active state, tags, Find, messages)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        string tagField = "Untagged";
        Transform transformField;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, true) {
            foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool register) {
            this.name = name;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.go = this;
            components.Add(transformField);
            if (register) Engine.Objects.Add(this);
        }

        public Transform transform { get { return transformField; } }
        /// <summary>
        /// Any int is stored here, while Unity keeps a layer only in the range 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string becomes the tag here and null turns into "Untagged", whereas Unity throws
        /// when the tag is not defined in its tag list.
        /// </summary>
        public string tag { get { return tagField; } set { tagField = value ?? "Untagged"; } }

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy { get { return activeSelfField && (transformField.parentT == null || transformField.parentT.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) {
            if (value == activeSelfField) return;
            bool was = activeInHierarchy;
            if (!value && was) Engine.Deactivate(this);
            activeSelfField = value;
            if (value && activeInHierarchy && !destroyed) Engine.Activate(this);
        }

        public Component AddComponent(Type componentType) {
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            if (componentType == typeof(RectTransform)) return transformField is RectTransform ? transformField : ReplaceTransform();
            var c = (Component)Cloner.New(componentType);
            c.go = this;
            components.Add(c);
            Cloner.FillDefaults(c);
            if (c is Behaviour b && activeInHierarchy && Engine.Objects.Contains(this)) Engine.Awaken(b);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Unity swaps a GameObject's Transform for a RectTransform when UI needs one.
        Transform ReplaceTransform() {
            var old = transformField;
            var rt = new RectTransform { go = this, parentT = old.parentT, localPos = old.localPos, localRot = old.localRot, localScl = old.localScl };
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentT = rt;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
            components[0] = rt; transformField = rt; old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
            return Tree(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
        }

        // This object and its descendants, depth first.
        internal IEnumerable<GameObject> Tree(bool includeInactive = true) {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transformField.children.ToArray())
                foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public static GameObject Find(string name) {
            if (name.Contains("/")) {
                var path = name.TrimStart('/');
                int i = path.IndexOf('/');
                foreach (var root in Engine.Objects.Where(g => g.transformField.parentT == null && g.activeInHierarchy && g.name == path.Substring(0, i))) {
                    var t = root.transformField.Find(path.Substring(i + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        /// <summary>
        /// A tag that no object carries gives an empty array here, while Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Objects.Where(g => g.tagField == tag && g.activeInHierarchy).ToArray(); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            Engine.Send(new[] { this }, methodName, value, options);
        }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }
}
