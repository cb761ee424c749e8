/*
 * Pooled physics shot that reacts to collisions while active. The first RicochetCount collisions
 * are bounces: each plays the ricochet sound and, with spawnOnBounces, casts the child. The next
 * collision explodes, strikes the collider if allowed, casts the child unless it was cast on
 * bounces, and deactivates.
 */
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers {

    /// <summary>
    /// A lobbed physics shot. Its velocity is set by the Mortar spell after activation. It bounces
    /// RICOCHET_COUNT times, then explodes and strikes what it landed on.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class MortarController : SpellController, Poolable {

        [Tooltip("If true, child spells will be spawned on every bounce instead of just at the end.")]
        public bool spawnOnBounces;

        public ExplosionFactory EFactory {
            private get; set;
        }

        private bool isActive;
        /// <summary>
        /// Collisions since Activate; the count decides bounce or explosion.
        /// </summary>
        private int bounces;

        void OnCollisionEnter(Collision collision) {
            if (!isActive) return;

            // Falls back to the shot's position and an up normal when the collision has no
            // contacts.
            Vector3 point = transform.position;
            Vector3 normal = Vector3.up;
            if (collision.contacts != null && collision.contacts.Length > 0) {
                point = collision.contacts[0].point;
                normal = collision.contacts[0].normal;
            }

            bounces++;
            // With RicochetCount 2, collisions 1 and 2 bounce and collision 3 explodes.
            if (bounces <= props.RicochetCount) {
                props.RicochetAudio.Play(gameObject, true);
                if (spawnOnBounces) {
                    CastChild(point, normal);
                }
                return;
            }

            if (EFactory != null) EFactory.Explode(point);

            if (strikeObserver.CanStrike(collision.collider)) {
                // The strike direction is the rigidbody's velocity at impact.
                strikeObserver.SingleStrike(point, rigidbody.velocity.normalized, collision.collider, 1f);
            }

            // With spawnOnBounces the child was already cast at each bounce, so none is cast here.
            if (!spawnOnBounces) {
                CastChild(point, normal);
            }

            Deactivate();
        }

        /// <summary>
        /// Velocity is left alone: the spell sets it after loading the shot
        /// </summary>
        public void Activate() {
            bounces = 0;
            isActive = true;
            gameObject.SetActive(true);
        }

        public void Deactivate() {
            isActive = false;
            // Velocity is zeroed so a shot reused from the pool starts at rest until the spell
            // sets it.
            rigidbody.velocity = Vector3.zero;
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
