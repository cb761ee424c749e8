/*
 * Pooled projectile whose heading turns at a steady rate. Activate turns it by half of arcAngle
 * away from the curve side. Each Update turns it by arcAngle times the distance covered over the
 * range, then moves it forward. It checks the segment travelled for a hit and strikes on a hit or
 * at full range.
 */
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers {

    /// <summary>
    /// A projectile flying along an arc. It starts turned away from the curve side by half of arcAngle and
    /// turns steadily about its up axis, so it crosses back onto the aimed line at the end of its range.
    /// </summary>
    public class CrescentController : SpellController, Poolable {

        [Tooltip("How many degrees the heading turns over the whole flight")]
        public float arcAngle = 60f;

        /// <summary>
        /// Set before activation; the side the crescent bends towards
        /// </summary>
        public bool curveRight;

        public StrikeObserver StrikeObserver {
            private get; set;
        }

        public LayerMask LayerMask {
            private get; set;
        }

        public ExplosionFactory EFactory {
            private get; set;
        }

        private bool isActive;
        /// <summary>
        /// Distance covered since Activate, compared with props.Range.
        /// </summary>
        private float distanceTraveled;
        /// <summary>
        /// Start of this frame's segment, checked for hits with a linecast.
        /// </summary>
        private Vector3 previousPos;

        void Update() {
            if (!isActive) return;

            float step = props.Velocity * Time.deltaTime;
            // Distance covered decides the turn. With arcAngle 60, range 20 and a 0.5 step, each
            // frame turns 1.5°, so 20 units turn 60° in all, from -30° to +30° of the aim. A range
            // of 0 gives no turn.
            float turn = props.Range > 0 ? arcAngle * step / props.Range : 0;
            transform.Rotate(Vector3.up, curveRight ? turn : -turn);
            transform.position = transform.position + transform.forward * step;

            RaycastHit hit;
            // A hit that StrikeObserver refuses is passed over, and the flight goes on.
            if (Physics.Linecast(previousPos, transform.position, out hit, LayerMask) && StrikeObserver.CanStrike(hit.collider)) {
                Strike(hit.collider, hit.point, hit.normal);
                return;
            }

            // The range check comes after the hit check, so a hit on the last step takes
            // precedence.
            distanceTraveled += step;
            if (distanceTraveled >= props.Range) {
                Strike(null, transform.position, null);
                return;
            }

            // Updated only when the flight goes on, so each segment starts where the last one
            // ended.
            previousPos = transform.position;
        }

        private void Strike(Collider other, Vector3 position, Vector3? normal) {
            // Does nothing, and the crescent stays active, when StrikeObserver refuses the
            // collider.
            if (!StrikeObserver.CanStrike(other)) return;

            if (EFactory != null) EFactory.Explode(position);

            StrikeObserver.SingleStrike(position, transform.forward, other, 1f);

            CastChild(position, normal);

            Deactivate();
        }

        public void Activate() {
            // Starts turned away from the curve side, opposite to the way Update turns it.
            transform.Rotate(Vector3.up, curveRight ? -arcAngle / 2f : arcAngle / 2f);
            previousPos = transform.position;
            distanceTraveled = 0;
            isActive = true;
            gameObject.SetActive(true);
        }

        public void Deactivate() {
            isActive = false;
            gameObject.SetActive(false);
        }

        public bool IsActive() {
            return isActive;
        }

        public Transform GetTransform() {
            return transform;
        }
    }
}
