/*
 * Wraps one shard's Rigidbody. It remembers the shard's starting local position for Reset, pushes
 * the shard with an impulse scaled by its distance from the impact, and sinks it downward over
 * time when hiding. StartHide must be called before UpdateHide, because it records the height the
 * sink starts from.
 */
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment.Fracture {
    internal class FractureShard {
        private Transform transform;
        private Rigidbody body;

        private Vector3 origin;
        private float forceMax;
        private float forceDistance;
        private float hideDistance;
        private float hideOrigin;

        public FractureShard(Rigidbody body, float forceMax, float forceDistance, float hideDistance) {
            this.body = body;
            this.forceMax = forceMax;
            this.forceDistance = forceDistance;
            this.hideDistance = hideDistance;

            transform = body.transform;
            origin = transform.localPosition;
        }

        public void Reset() {
            transform.localPosition = origin;
        }

        public void Force(Vector3 point, Vector3 force) {
            var distance = Vector3.Distance(transform.position, point);
            // The impulse multiplier comes from mapping the distance against 0..forceDistance onto
            // forceMax..0.
            var localForce = GameMath.Map(distance, 0, forceDistance, forceMax, 0);
            body.AddForceAtPosition(force * localForce, point, ForceMode.Impulse);
        }

        public void StartHide() {
            hideOrigin = transform.position.y;
        }

        public void UpdateHide(float time) {
            var pos = transform.position;
            // SmoothStep clamps time to 0..1: hideOrigin 2, hideDistance 1 and time 0.5 give y
            // 1.5, and any time of 1 or more leaves y at 1.
            pos.y = Mathf.SmoothStep(hideOrigin, hideOrigin - hideDistance, time);
            transform.position = pos;
        }
    }
}
