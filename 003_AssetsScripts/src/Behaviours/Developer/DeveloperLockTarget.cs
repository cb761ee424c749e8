/*
 * In developer mode, the lock key picks the nearest active object tagged for developer target lock
 * and announces it through a DeveloperLockTargetEvent raised on this object. The unlock key clears
 * the lock and announces a null target. While a lock is held, Update checks each frame whether the
 * target was destroyed or deactivated and, if so, searches again. The scene view draws the current
 * target as a red cube.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.HorseTag;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Developer {
    [MonoDoc ("Locks any character targetting to the closest targetable gameobject")]
    public class DeveloperLockTarget : MonoBehaviour {

        public KeyCode lockKey = KeyCode.Keypad2;
        public KeyCode unlockKey = KeyCode.Keypad3;

        private Transform lockTarget;
        /// <summary>
        /// True only while a target found by FindTarget is held. It gates the per-frame re-search,
        /// so after unlocking or a failed search nothing is searched for automatically.
        /// </summary>
        private bool previouslyActive;

        private void Start() {
            enabled = Config.GetBool("application/developer_mode");
        }

        private void Update() {

            if (Input.GetKeyDown(lockKey)) {
                FindTarget();
            }

            if (Input.GetKeyDown(unlockKey)) {
                lockTarget = null;
                previouslyActive = false;
                EventManager.Trigger(new DeveloperLockTargetEvent(null), gameObject);
            }

            if (previouslyActive) {
                // Unity's overloaded null comparison also treats a destroyed target as null, so
                // destroyed and deactivated targets both trigger a new search.
                if (lockTarget == null || !lockTarget.gameObject.activeInHierarchy) {
                    previouslyActive = false;
                    FindTarget();
                }
            }
        }

        private void FindTarget() {
            var all = HorseTagManager.Find(HorseTagEnum.DEVELOPER_TARGET_LOCK).Select(g => g.transform).Where(t => t.gameObject.activeInHierarchy).ToArray();

            if (all.Any()) {
                lockTarget = all.MinBy(target => Vector3.Distance(transform.position, target.position));
                EventManager.Trigger(new DeveloperLockTargetEvent(lockTarget), gameObject);
                previouslyActive = true;
            }
            else {
                Logger.Warning("No lockable targets found. Are you sure there is anything with the " + HorseTagEnum.DEVELOPER_TARGET_LOCK + " tag?");
                // Clearing the flag after a failed search stops a lost target from being searched
                // for again every frame; the lock key must be pressed again.
                previouslyActive = false;
            }
        }

        private void OnDrawGizmos() {
            if (lockTarget) {
                Gizmos.color = Color.red;
                Gizmos.DrawCube(lockTarget.position, Vector3.one * 2);
            }
        }
    }

    /// <summary>
    /// Carries the newly locked transform, or null when the lock is released.
    /// </summary>
    public class DeveloperLockTargetEvent : GameEvent {
        public DeveloperLockTargetEvent(Transform target) {
            Target = target;
        }

        public Transform Target {
            get;
            private set;
        }
    }
}
