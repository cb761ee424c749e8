/*
 * Pooled break-apart object whose shards are the rigidbodies under it. Activate shows it and
 * resets each shard, and ApplyForce passes one force to every shard. Hide starts a coroutine that
 * sinks all shards over hideDuration and then deactivates the object.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment.Fracture {
    [MonoDoc("A pooled set of rigidbody shards that are pushed apart by a force, then sink out of sight")]
    public class FracturedObject : MonoBehaviour, Poolable {

        [Tooltip("Force multiplier on a shard at the force point")]
        public float forceMax = 1f;
        [Tooltip("Shards further than this from the force point get no force")]
        public float forceDistance = 2f;
        [Tooltip("How far the shards sink when hidden")]
        public float hideDistance = 1f;
        [Tooltip("Seconds the shards take to sink")]
        public float hideDuration = 1f;

        private FractureShard[] shards;

        private FractureShard[] Shards() {
            // The shards are built once, on first use. forceMax, forceDistance and hideDistance
            // are passed at that time, so later changes to those fields do not reach them.
            return shards ?? (shards = GetComponentsInChildren<Rigidbody>()
                .Select(body => new FractureShard(body, forceMax, forceDistance, hideDistance)).ToArray());
        }

        public void Activate() {
            gameObject.SetActive(true);
            foreach (var shard in Shards()) {
                // Each reuse from the pool resets the shards.
                shard.Reset();
            }
        }

        public void Deactivate() {
            gameObject.SetActive(false);
        }

        public bool IsActive() {
            return gameObject.activeSelf;
        }

        public Transform GetTransform() {
            return transform;
        }

        public void ApplyForce(Vector3 forcePoint, Vector3 force) {
            foreach (var shard in Shards()) {
                shard.Force(forcePoint, force);
            }
        }

        /// <summary>
        /// Sinks the shards over hideDuration, then deactivates
        /// </summary>
        public void Hide() {
            // Runs as a coroutine on this object.
            StartCoroutine(Sink());
        }

        private IEnumerator Sink() {
            foreach (var shard in Shards()) {
                shard.StartHide();
            }
            // Progress goes from 0 up to just below 1. With hideDuration 1, the shards are at 0.5
            // after half a second. A duration of 0 or less skips the loop.
            for (var time = 0f; time < hideDuration; time += Time.deltaTime) {
                foreach (var shard in Shards()) {
                    shard.UpdateHide(time / hideDuration);
                }
                yield return null;
            }
            foreach (var shard in Shards()) {
                // The loop stops before reaching 1, so this finishes the sink.
                shard.UpdateHide(1f);
            }
            Deactivate();
        }
    }
}
