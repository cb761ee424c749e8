/*
 * Pooled shot that acts on its first active frame. It raycasts along its forward axis up to
 * props.Range and moves to the hit point, or to the end of the range. There it explodes, strikes,
 * casts its child, and deactivates.
 */
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers {

    /// <summary>
    /// A shot that travels instantly: on its first frame it blinks along its forward axis up to the spell's
    /// range, explodes and strikes whatever it reached, then deactivates.
    /// </summary>
    public class BlinkController : SpellController, Poolable {

        public StrikeObserver StrikeObserver {
            private get; set;
        }

        public LayerMask layerMask {
            private get; set;
        }

        public ExplosionFactory EFactory {
            private get; set;
        }

        private bool isActive;

        /// <summary>
        /// Strike always deactivates, so each activation does its work in one Update.
        /// </summary>
        void Update() {
            if (!isActive) return;

            Vector3 start = transform.position;
            Vector3 direction = transform.forward;

            RaycastHit hit;
            // A hit gives the collider, point and surface normal. A miss strikes at full range
            // with a null collider and no normal.
            if (Physics.Raycast(start, direction, out hit, props.Range, layerMask)) {
                Strike(hit.collider, hit.point, hit.normal);
            }
            else {
                Strike(null, start + direction * props.Range, null);
            }
        }

        private void Strike(Collider other, Vector3 position, Vector3? normal) {
            // The shot moves first, so the explosion, strike direction and child cast happen at
            // the blink's end.
            transform.position = position;

            if (EFactory != null) EFactory.Explode(position);

            // On a miss the null collider is also passed to CanStrike, which decides whether a
            // strike happens.
            if (StrikeObserver.CanStrike(other)) {
                StrikeObserver.SingleStrike(position, transform.forward, other, 1f);
            }

            // The child is cast whether or not the strike happened.
            CastChild(position, normal);

            Deactivate();
        }

        public void Activate() {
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
