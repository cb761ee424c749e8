// Stand-in for Unity (UnityEngine): Transform hierarchy (local state stored, world state computed through parents), RectTransform
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos = Vector3.zero, localScl = Vector3.one;
        internal Quaternion localRot = Quaternion.identity;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        /// <summary>
        /// Scales are multiplied per axis and parent rotations are ignored. Under a rotated parent
        /// with non-uniform scale, the result can differ from Unity's.
        /// </summary>
        public Vector3 lossyScale { get { return parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        // local -> world and back, one parent level at a time
        public Vector3 TransformPoint(Vector3 p) {
            p = localPos + localRot * Vector3.Scale(localScl, p);
            return parentT == null ? p : parentT.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }
        public Vector3 InverseTransformVector(Vector3 v) {
            if (parentT != null) v = parentT.InverseTransformVector(v);
            return Div(Quaternion.Inverse(localRot) * v, localScl);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        static Vector3 Div(Vector3 a, Vector3 s) { return new Vector3(s.x != 0 ? a.x / s.x : 0, s.y != 0 ? a.y / s.y : 0, s.z != 0 ? a.z / s.z : 0); }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self) { Rotate(Quaternion.Euler(eulerAngles), relativeTo); }
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Rotate(Quaternion.AngleAxis(angle, axis), relativeTo); }
        void Rotate(Quaternion q, Space relativeTo) {
            if (relativeTo == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle) {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays) {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (wasActive && p != null && !p.gameObject.activeInHierarchy) Engine.Deactivate(go);
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays) {
                position = pos; rotation = rot;
                localScl = p == null ? scale : Div(scale, p.lossyScale);
            }
            if (!wasActive && go.activeInHierarchy) Engine.Activate(go);
        }
        public void DetachChildren() { foreach (var c in children.ToArray()) c.parent = null; }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An out-of-range index throws the list's ArgumentOutOfRangeException, where Unity throws
        /// a UnityException.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        public bool IsChildOf(Transform parent) {
            for (var t = this; t != null; t = t.parentT) if (ReferenceEquals(t, parent)) return true;
            return false;
        }
        public Transform Find(string name) {
            var t = this;
            foreach (var part in name.Split('/')) {
                var next = (Transform)null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) { return Find(name); }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform { }
}
