// Stand-in for Unity (UnityEngine): Collider, Sphere/Box/CapsuleCollider, CharacterController and Rigidbody
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public abstract class Collider : Component {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody {
            get {
                for (Transform t = transform; t != null; t = t.parent) {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds { get { return GetShape().Aabb(); } }

        public Vector3 ClosestPointOnBounds(Vector3 position) {
            Bounds b = bounds;
            return Vector3.Min(Vector3.Max(position, b.min), b.max);
        }

        internal abstract Shape GetShape();

        internal static float MaxAbs(float x, float y) { return Math.Max(Math.Abs(x), Math.Abs(y)); }

        internal Shape BoxShape(Vector3 center, Vector3 size) {
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            return Shape.Box(transform.TransformPoint(center), transform.rotation, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class SphereCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape GetShape() {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            return Shape.Capsule(c, c, radius * Math.Max(Math.Abs(s.x), MaxAbs(s.y, s.z)));
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape GetShape() { return BoxShape(center, size); }
    }

    public class CapsuleCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Shape GetShape() {
            Vector3 s = transform.lossyScale;
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = Math.Abs(direction == 0 ? s.x : direction == 2 ? s.z : s.y);
            float r = radius * (direction == 0 ? MaxAbs(s.y, s.z) : direction == 2 ? MaxAbs(s.x, s.y) : MaxAbs(s.x, s.z));
            float halfSeg = Math.Max(0f, height * along * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), w = transform.rotation * axis * halfSeg;
            return Shape.Capsule(c - w, c + w, r);
        }
    }

    public class CharacterController : Collider {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; }

        // Always upright (world Y), as Unity's controller ignores rotation.
        internal override Shape GetShape() {
            Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
            float r = radius * MaxAbs(s.x, s.z);
            float halfSeg = Math.Max(0f, height * Math.Abs(s.y) * 0.5f - r);
            return Shape.Capsule(c - Vector3.up * halfSeg, c + Vector3.up * halfSeg, r);
        }

        /// <summary>
        /// Moves in up to 50 equal sub-steps, each time pushing the capsule out of overlapping
        /// solid colliders along the contact normal. Unity instead sweeps the capsule and slides
        /// it, honouring skinWidth, slopeLimit, stepOffset and minMoveDistance, none of which this
        /// stub has. For example, a move of length 1 with radius 0.5 gives a step length of 0.25,
        /// so 4 sub-steps.
        /// </summary>
        public CollisionFlags Move(Vector3 motion) {
            var solids = new List<Collider>();
            foreach (Collider c in Physics.Colliders())
                if (c != this && !c.isTrigger && !c.transform.IsChildOf(transform)) solids.Add(c);

            var hits = new List<ControllerColliderHit>();
            CollisionFlags flags = CollisionFlags.None;
            float stepLen = Math.Max(GetShape().r * 0.5f, 0.01f);
            int steps = Math.Min(50, Math.Max(1, (int)Math.Ceiling(motion.magnitude / stepLen)));
            for (int k = 0; k < steps; k++) {
                transform.position += motion / steps;
                for (int iter = 0; iter < 4; iter++) {
                    bool moved = false;
                    foreach (Collider c in solids) {
                        Vector3 n, p;
                        float depth = Shape.Contact(GetShape(), c.GetShape(), out n, out p);
                        if (depth <= 0) continue;
                        transform.position += n * depth;
                        moved = true;
                        flags |= n.y > 0.3f ? CollisionFlags.Below : n.y < -0.3f ? CollisionFlags.Above : CollisionFlags.Sides;
                        if (hits.Find(h => h.collider == c) == null)
                            hits.Add(new ControllerColliderHit { collider = c, normal = n });
                    }
                    if (!moved) break;
                }
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (ControllerColliderHit h in hits) gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
            return flags;
        }
    }

    public class Rigidbody : Component {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            switch (mode) {
                case ForceMode.Force: velocity += force * (dt / mass); break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) {
            if (isKinematic) return;
            AddForce(force, mode);
            Vector3 torque = Vector3.Cross(position - transform.position, force);
            // The angular change is the torque times the same factor used for the linear change
            // (1/mass or fixedDeltaTime), with no inertia tensor. Unity divides torque by the
            // body's inertia tensor.
            float scale = mode == ForceMode.Force ? Time.fixedDeltaTime / mass : mode == ForceMode.Acceleration ? Time.fixedDeltaTime : mode == ForceMode.Impulse ? 1f / mass : 1f;
            angularVelocity += torque * scale;
        }
    }
}
