// Stand-in for Unity (UnityEngine): Physics queries, contacts, and the fixed-step simulation (rigidbodies, trigger and collision messages)
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// Never set in this stub, so it stays zero; Unity fills it for hits on mesh colliders.
        /// </summary>
        public Vector3 barycentricCoordinate { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct ContactPoint {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision {
        public Collider collider { get; internal set; }
        /// <summary>
        /// Simulate puts exactly one contact point here; Unity's Collision can carry several, and
        /// it also exposes relativeVelocity, rigidbody and transform, which this class lacks.
        /// </summary>
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class ControllerColliderHit {
        public Collider collider { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // World-space shape: a box (center, rotation, half extents) or a segment a-b swept by radius r (sphere when a == b).
    internal struct Shape {
        public bool box;
        public Vector3 a, b, half;
        public Quaternion rot;
        public float r;

        public static Shape Box(Vector3 c, Quaternion q, Vector3 half) { return new Shape { box = true, a = c, b = c, rot = q, half = half }; }
        public static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { a = a, b = b, r = r, rot = Quaternion.identity }; }
        public Vector3 Center { get { return (a + b) * 0.5f; } }

        public Vector3 ClosestCore(Vector3 p) {
            if (box) {
                Vector3 l = Quaternion.Inverse(rot) * (p - a);
                l = new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
                return a + rot * l;
            }
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        public Bounds Aabb() {
            if (!box) return new Bounds((a + b) * 0.5f, new Vector3(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y), Math.Abs(a.z - b.z)) + Vector3.one * (2 * r));
            Vector3 ex = Abs(rot * new Vector3(half.x, 0, 0)) + Abs(rot * new Vector3(0, half.y, 0)) + Abs(rot * new Vector3(0, 0, half.z));
            return new Bounds(a, ex * 2);
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
        static float Comp(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
        static Vector3 Axis(int i) { return i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward; }

        // Overlap test between A and B: depth > 0 means overlapping; n is the direction to move A out of B; point lies on B.
        public static float Contact(Shape A, Shape B, out Vector3 n, out Vector3 point) {
            if (A.box && B.box) {
                float best = float.MaxValue; n = Vector3.up;
                Vector3 d = A.a - B.a;
                for (int k = 0; k < 6; k++) {
                    Vector3 ax = (k < 3 ? A.rot : B.rot) * Axis(k % 3);
                    float ra = 0, rb = 0;
                    for (int i = 0; i < 3; i++) {
                        ra += Comp(A.half, i) * Math.Abs(Vector3.Dot(A.rot * Axis(i), ax));
                        rb += Comp(B.half, i) * Math.Abs(Vector3.Dot(B.rot * Axis(i), ax));
                    }
                    float dist = Vector3.Dot(d, ax);
                    float o = ra + rb - Math.Abs(dist);
                    if (o < best) { best = o; n = dist >= 0 ? ax : -ax; }
                }
                point = B.ClosestCore(A.a);
                return best;
            }
            Vector3 pB = B.ClosestCore(A.Center), pA = A.ClosestCore(pB);
            for (int i = 0; i < 24; i++) {
                Vector3 nb = B.ClosestCore(pA), na = A.ClosestCore(nb);
                bool done = (nb - pB).sqrMagnitude < 1e-12f && (na - pA).sqrMagnitude < 1e-12f;
                pB = nb; pA = na;
                if (done) break;
            }
            Vector3 gap = pA - pB;
            float g = gap.magnitude;
            if (g > 1e-5f) {
                n = gap / g;
                point = pB + n * B.r;
                return A.r + B.r - g;
            }
            if (B.box || A.box) {
                Shape bx = B.box ? B : A;
                Vector3 l = Quaternion.Inverse(bx.rot) * (pA - bx.a);
                int bi = 0; float bd = float.MaxValue;
                for (int i = 0; i < 3; i++) { float f = Comp(bx.half, i) - Math.Abs(Comp(l, i)); if (f < bd) { bd = f; bi = i; } }
                Vector3 outward = bx.rot * (Axis(bi) * (Comp(l, bi) >= 0 ? 1f : -1f));
                n = B.box ? outward : -outward;
                point = pB;
                return bd + A.r + B.r;
            }
            n = Vector3.up; point = pB;
            return A.r + B.r;
        }

        // Distance along the unit ray (o, d) to this shape grown by extra radius; -1 if missed or if o starts inside.
        public float Ray(Vector3 o, Vector3 d, float extra) {
            if (box) {
                Quaternion inv = Quaternion.Inverse(rot);
                Vector3 lo = inv * (o - a), ld = inv * d;
                float tmin = float.MinValue, tmax = float.MaxValue;
                bool inside = true;
                for (int i = 0; i < 3; i++) {
                    float h = Comp(half, i) + extra, p = Comp(lo, i), v = Comp(ld, i);
                    if (Math.Abs(p) > h) inside = false;
                    if (Math.Abs(v) < 1e-9f) { if (Math.Abs(p) > h) return -1; continue; }
                    float t1 = (-h - p) / v, t2 = (h - p) / v;
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tmin) tmin = t1;
                    if (t2 < tmax) tmax = t2;
                }
                if (inside || tmin > tmax || tmin < 0) return -1;
                return tmin;
            }
            float R = r + extra;
            Vector3 ba = b - a, oa = o - a;
            if ((ClosestCore(o) - o).sqrMagnitude <= R * R) return -1;
            float baba = Vector3.Dot(ba, ba), bard = Vector3.Dot(ba, d), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(d, oa), oaoa = Vector3.Dot(oa, oa);
            float qa = baba - bard * bard;
            if (baba > 1e-12f && qa > 1e-9f) {
                float qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - R * R * baba, h = qb * qb - qa * qc;
                if (h < 0) return -1;
                float t = (-qb - (float)Math.Sqrt(h)) / qa, y = baoa + t * bard;
                if (y > 0 && y < baba) return t >= 0 ? t : -1;
            }
            float t0 = SphereT(o, d, a, R), t3 = SphereT(o, d, b, R);
            if (t0 < 0) return t3;
            return t3 < 0 ? t0 : Math.Min(t0, t3);
        }

        static float SphereT(Vector3 o, Vector3 d, Vector3 c, float R) {
            Vector3 oc = o - c;
            float b = Vector3.Dot(d, oc), h = b * b - (oc.sqrMagnitude - R * R);
            if (h < 0) return -1;
            float t = -b - (float)Math.Sqrt(h);
            return t >= 0 ? t : -1;
        }
    }

    public static class Physics {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static readonly Dictionary<(Collider, Collider), bool> pairs = new Dictionary<(Collider, Collider), bool>();

        internal static List<Collider> Colliders(int mask = AllLayers) {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.Objects.ToArray()) {
                if (go == null || !go.activeInHierarchy || (mask & (1 << go.layer)) == 0) continue;
                foreach (Collider c in go.GetComponents<Collider>()) if (c != null && c.enabled) list.Add(c);
            }
            return list;
        }

        static RaycastHit MakeHit(Collider c, Vector3 o, Vector3 d, float t, float extra) {
            Shape s = c.GetShape();
            Vector3 at = o + d * t, core = s.ClosestCore(at), n;
            if (s.box && extra <= 0) {
                Vector3 l = Quaternion.Inverse(s.rot) * (at - s.a);
                Vector3 q = new Vector3(Math.Abs(l.x) / Math.Max(s.half.x, 1e-6f), Math.Abs(l.y) / Math.Max(s.half.y, 1e-6f), Math.Abs(l.z) / Math.Max(s.half.z, 1e-6f));
                Vector3 ax = q.x >= q.y && q.x >= q.z ? new Vector3(Math.Sign(l.x), 0, 0) : q.y >= q.z ? new Vector3(0, Math.Sign(l.y), 0) : new Vector3(0, 0, Math.Sign(l.z));
                n = s.rot * ax;
            } else {
                n = (at - core).sqrMagnitude > 1e-12f ? (at - core).normalized : -d;
            }
            return new RaycastHit { collider = c, distance = t, normal = n, point = s.box ? (extra > 0 ? core : at) : core + n * s.r };
        }

        static List<RaycastHit> Cast(Vector3 o, Vector3 d, float radius, float max, int mask) {
            var hits = new List<RaycastHit>();
            float len = d.magnitude;
            if (len < 1e-9f) return hits;
            d = d / len;
            foreach (Collider c in Colliders(mask)) {
                float t = c.GetShape().Ray(o, d, radius);
                if (t >= 0 && t <= max) hits.Add(MakeHit(c, o, d, t, radius));
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        static bool First(List<RaycastHit> hits, out RaycastHit hit) {
            hit = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return First(Cast(origin, direction, 0, maxDistance, layerMask), out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return First(Cast(ray.origin, ray.direction, 0, maxDistance, layerMask), out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return Cast(ray.origin, ray.direction, 0, maxDistance, layerMask).ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layermask = DefaultRaycastLayers) {
            return Cast(origin, direction, 0, maxDistance, layermask).ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) {
            return First(Cast(start, end - start, 0, (end - start).magnitude, layerMask), out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return First(Cast(ray.origin, ray.direction, radius, maxDistance, layerMask), out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
            return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask).ToArray();
        }

        static List<Collider> Overlapping(Shape probe, int mask) {
            var found = new List<Collider>();
            Vector3 n, p;
            foreach (Collider c in Colliders(mask)) if (Shape.Contact(probe, c.GetShape(), out n, out p) >= 0) found.Add(c);
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) {
            return Overlapping(Shape.Capsule(position, position, radius), layerMask).ToArray();
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers) {
            return Overlapping(Shape.Capsule(start, end, radius), layermask).Count > 0;
        }

        internal static void Reset() {
            pairs.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        // Called by Engine once per fixed step, after FixedUpdate.
        internal static void Simulate(float dt) {
            List<Collider> all = Colliders();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray(); // the hierarchy does not change during a step
            foreach (GameObject go in Engine.Objects.ToArray()) {
                Rigidbody rb = go != null && go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (rb == null) continue;
                if (!rb.isKinematic) Integrate(rb, all, bodies, dt);
            }
            Shape[] shapes = all.Select(c => c.GetShape()).ToArray(); // nothing moves while pairs are found

            var now = new Dictionary<(Collider, Collider), bool>();
            var events = new List<Action>();
            for (int i = 0; i < all.Count; i++) {
                for (int j = i + 1; j < all.Count; j++) {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool ccA = a is CharacterController, ccB = b is CharacterController;
                    if (trigger ? (ra == null && rb == null && !ccA && !ccB)
                                : (ccA || ccB || ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)))) continue;
                    Vector3 n, p;
                    if (Shape.Contact(shapes[i], shapes[j], out n, out p) < -1e-3f) continue;
                    var key = RuntimeHelpers.GetHashCode(a) <= RuntimeHelpers.GetHashCode(b) ? (a, b) : (b, a);
                    now[key] = trigger;
                    bool was = pairs.ContainsKey(key);
                    if (trigger) {
                        string msg = was ? "OnTriggerStay" : "OnTriggerEnter";
                        events.Add(() => { Send(a, msg, b); Send(b, msg, a); });
                    } else if (!was) {
                        var toA = new Collision { collider = b, contacts = new[] { new ContactPoint { point = p, normal = n } } };
                        var toB = new Collision { collider = a, contacts = new[] { new ContactPoint { point = p, normal = -n } } };
                        events.Add(() => { Send(a, "OnCollisionEnter", toA); Send(b, "OnCollisionEnter", toB); });
                    }
                }
            }
            foreach (var kv in pairs) {
                if (!kv.Value || now.ContainsKey(kv.Key)) continue;
                Collider a = kv.Key.Item1, b = kv.Key.Item2;
                if (a == null || b == null || !all.Contains(a) || !all.Contains(b)) continue;
                events.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
            }
            pairs.Clear();
            foreach (var kv in now) pairs[kv.Key] = kv.Value;
            foreach (Action e in events) e();
            foreach (GameObject go in Engine.Objects.ToArray())
                if (go != null && go.activeInHierarchy) foreach (ParticleSystem ps in go.GetComponents<ParticleSystem>()) if (ps.sendCollisionMessages) ps.SendCollisions();
        }

        static void Send(Collider to, string message, object arg) {
            if (to != null && to.gameObject != null) to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Integrate(Rigidbody rb, List<Collider> all, Rigidbody[] bodies, float dt) {
            Transform t = rb.transform;
            if (rb.useGravity) rb.velocity += gravity * dt;
            rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
            rb.angularVelocity *= Math.Max(0f, 1f - rb.angularDrag * dt);
            t.position += rb.velocity * dt;
            float w = rb.angularVelocity.magnitude;
            if (w > 1e-6f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity / w) * t.rotation;

            // Push this body's solid colliders out of other solid colliders and cancel the velocity into them.
            for (int iter = 0; iter < 4; iter++) {
                bool moved = false;
                for (int i = 0; i < all.Count; i++) {
                    Collider mine = all[i];
                    if (mine.isTrigger || bodies[i] != rb) continue;
                    for (int j = 0; j < all.Count; j++) {
                        Collider other = all[j];
                        Rigidbody ob = bodies[j];
                        // Rigidbodies pass through CharacterController colliders here, while in
                        // Unity those block them like any other solid collider.
                        if (other.isTrigger || ob == rb || other is CharacterController) continue;
                        Vector3 n, p;
                        float depth = Shape.Contact(mine.GetShape(), other.GetShape(), out n, out p);
                        if (depth <= 0) continue;
                        // Depth and inward velocity are split evenly between two dynamic bodies
                        // with no regard to mass, and nothing bounces; Unity weighs the response
                        // by Rigidbody.mass and the physic materials' bounciness.
                        bool shared = ob != null && !ob.isKinematic;
                        t.position += n * (shared ? depth * 0.5f : depth);
                        if (shared) ob.transform.position -= n * (depth * 0.5f);
                        float vn = Vector3.Dot(rb.velocity, n);
                        if (vn < 0) {
                            rb.velocity -= n * vn;
                            if (shared) ob.velocity += n * (vn * 0.5f);
                        }
                        Vector3 tangent = rb.velocity - n * Vector3.Dot(rb.velocity, n);
                        // Sliding is damped by a fixed rate of 5 per second, and contacts never
                        // add spin; in Unity friction comes from physic materials, and contacts
                        // can apply torque.
                        rb.velocity -= tangent * Math.Min(1f, 5f * dt);
                        rb.angularVelocity *= Math.Max(0f, 1f - 5f * dt);
                        moved = true;
                    }
                }
                if (!moved) break;
            }
        }
    }
}
