/*
 * Flies this object toward a target after Activate and raises onAcquire once it comes within
 * triggerDistance. An activation that arrives within onEnableCooldown seconds of the last enable
 * is held back by a coroutine until the cooldown ends. Each flight starts heading straight up, and
 * Update turns the heading toward the target a little each frame, so the path curves instead of
 * running straight.
 */
using System.Collections;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Environment {
    public class Goober : MonoBehaviour {
        public float moveSpeed;
        public float turnSpeed;

        [Tooltip("After being enabled, this much time must pass before the goober can be picked up. Earlier pickups are queued for after the cooldown.")]
        public float onEnableCooldown;

        public GooberAcquireEvent onAcquire;

        private Transform target;
        private Quaternion moveRotation;
        private float enableTime;

        [Space(20)]
        public float triggerDistance = 1;

        private void OnEnable() {
            enableTime = Time.time;
        }

        private void Update() {
            if (target == null)
                return;

            var targetRotation = Quaternion.LookRotation(target.position - transform.position);
            // A higher turnSpeed tightens the curve; once turnSpeed * deltaTime reaches 1 the
            // heading snaps straight at the target.
            moveRotation = Quaternion.Slerp(moveRotation, targetRotation, Time.deltaTime * turnSpeed);
            var localForward = moveRotation * Vector3.forward;

            transform.position += localForward.normalized * Time.deltaTime * moveSpeed;

            if (Vector3.Distance(transform.position, target.position) < triggerDistance) {
                onAcquire.Invoke(target.gameObject);
                // Clearing the target stops movement and keeps onAcquire from firing again until
                // the next Activate.
                target = null;
            }
        }

        public void Activate(GameObject newTarget) {
            var time = Time.time;

            var relativeEnableTime = time - enableTime;

            // Cooldown 2, enabled at 10 s, Activate at 10.5 s: 0.5 s have passed, so the target is
            // set 1.5 s later.
            if (relativeEnableTime > onEnableCooldown)
                ActivateNow(newTarget);

            else
                StartCoroutine(ActivateDelayed(newTarget, onEnableCooldown - relativeEnableTime));
        }

        private IEnumerator ActivateDelayed(GameObject newTarget, float time) {
            yield return new WaitForSeconds(time);
            ActivateNow(newTarget);
        }

        private void ActivateNow(GameObject newTarget) {
            target = newTarget.transform;
            moveRotation = Quaternion.LookRotation(Vector3.up);
        }
    }

    [System.Serializable]
    public class GooberAcquireEvent : UnityEvent<GameObject> { }
}
