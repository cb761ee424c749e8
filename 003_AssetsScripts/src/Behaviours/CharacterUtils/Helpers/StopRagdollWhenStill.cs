/*
 * Freezes a ragdoll once it has stayed still long enough, and unfreezes it on demand. Stillness is
 * read from MotionPredictor's average movement. StartWaiting arms the check, and Update runs a
 * timer while that average stays low; when the timer runs out, every captured body is zeroed and
 * made kinematic. WakeUp, called by RagdollPunt, restores the bodies and re-arms the check, so a
 * woken ragdoll sleeps again once it settles.
 */
using Assets.Scripts.Other.Attributes;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
    /// <summary>
    /// Sleeps a ragdoll after it has been still for x time. Sleeping is done by setting all rigidbodies to kinematic.
    /// </summary>
    [MonoDoc("Sleeps a ragdoll after it has been still for x time. Sleeping is done by setting all rigidbodies to kinematic.")]
    [RequireComponent(typeof(MotionPredictor))]
    public class StopRagdollWhenStill : MonoBehaviour
    {
        [Tooltip("Once this much time has passed since the ragdoll has stopped moving, stop simulating the ragdoll")]
        public float sleepAfterStill = 5;

        private MotionPredictor motion;

        private bool waitingToBeStill;
        private bool waitingOnTimer;

        private float timer;

        private Rigidbody[] bodies;

        private void Start()
        {
            // Bodies are captured only once, because after sleeping they are kinematic and a fresh
            // non-kinematic query would miss them; SetBodies may run this early when the ragdoll
            // is woken before Start.
            if (bodies != null)
            {
                return;
            }
            motion = GetComponent<MotionPredictor>();
            bodies = GetComponentsInChildren<Rigidbody>().Where(r => !r.isKinematic).ToArray();
        }

        /// <summary>
        /// Starts the sleep process.
        /// </summary>
        public void StartWaiting()
        {
            waitingToBeStill = true;
        }

        /// <summary>
        /// Instantly wakes the ragdoll up.
        /// </summary>
        public void WakeUp()
        {
            waitingToBeStill = true;
            waitingOnTimer = false;
            SetBodies(true);
        }

        private void Update()
        {
            if (!waitingToBeStill)
            {
                return;
            }

            if (!waitingOnTimer)
            {
                // A squared speed below 0.1 means under about 0.32 units per second.
                if (motion.AverageMovePerSecond.sqrMagnitude < .1f)
                {
                    waitingOnTimer = true;
                    timer = sleepAfterStill;
                }
            }
            else if (motion.AverageMovePerSecond.sqrMagnitude >= .1f)
            {
                waitingOnTimer = false;
            }

            if (waitingOnTimer)
            {
                timer -= Time.deltaTime;
            }

            // With sleepAfterStill 5, the bodies freeze once just over 5 seconds pass without the
            // average rising again.
            if (waitingOnTimer && timer < 0)
            {
                SetBodies(false);
                waitingToBeStill = false;
            }
        }

        private void SetBodies(bool setTo)
        {
            if (bodies == null)
            {
                Start();
            }
            foreach (Rigidbody r in bodies)
            {
                if (setTo)
                {
                    r.isKinematic = false;
                }
                 
                // Velocity is written only while each body is non-kinematic.
                r.velocity = Vector3.zero;

                if (!setTo)
                {
                    r.isKinematic = true;
                }
            }
        }
    }
}
