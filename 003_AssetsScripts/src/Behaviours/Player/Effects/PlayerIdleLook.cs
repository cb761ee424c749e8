/*
 * Decides when the player is idle, and while idle, periodically picks a nearby collider to look
 * at. Update resets a stillness timer whenever predicted motion or camera look changes beyond
 * thresholds. Once the timer passes the idle time it starts the IdleSearch coroutine, and it
 * raises IdleLookEnded when activity resumes. The coroutine scores colliders on the interest
 * layers within the maximum radius and raises IdleLookBegun with the best one's position. It also
 * keeps recent picks in a bounded queue so they score low for a while.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Camera;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.Properties;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Effects
{
    [RequireComponent(typeof(MotionPredictor))]
    [MonoDoc("When the user is not controlling the player for x time, the player character will look around idly")]
    public class PlayerIdleLook : MonoBehaviour
    {

        #region EDITOR EDITABLE
        [Tooltip("target will only be considered idle if it has been still for this long")]
        public float timeStillToBeIdle = 2;
        [Tooltip("target will still be considered still if it moves less than this amount")]
        public float maxMovePerSecondToBeStill = .2f;

        public float interestMinDot = -.1f;

        public int minBetweenRepeat = 3;

        public MinMaxSlider searchInterval = new MinMaxSlider(1, 5, .1f, 10);
        public MinMaxSlider interestRadius = new MinMaxSlider(3, 10, 1, 100);

        public LayerMask layersOfInterest;
        #endregion

        private CameraOrbit look;
        private MotionPredictor motion;
        private float timeStill;
        private bool idle;

        private Queue<Collider> recentColliders;

        private Vector2 previousLook;

        void Start()
        {
            motion = GetComponent<MotionPredictor>();
            look = GlobalRequirements.Instance.mainCamera.GetComponent<CameraOrbit>();

            recentColliders = new Queue<Collider>();
        }

        void Update()
        {
            bool isMoving = motion.AverageMovePerSecond.magnitude > maxMovePerSecondToBeStill;
            if (isMoving)
                timeStill = 0;

            // The camera look moving more than 0.5 between frames counts as activity, so being
            // idle also requires the camera to stay put.
            bool isLooking = (previousLook - look.look).magnitude > .5f;
            if (isLooking)
                timeStill = 0;

            previousLook = look.look;

            timeStill += Time.deltaTime;

            // Clearing idle does not stop the coroutine at once; its loop ends at its next
            // wake-up, after the wait.
            if (timeStill > timeStillToBeIdle && !idle)
            {
                idle = true;
                StartCoroutine(IdleSearch());
            }
            else if (timeStill < timeStillToBeIdle && idle)
            {
                idle = false;
                EventManager.Trigger(new IdleLookEnded(), gameObject);
                recentColliders.Clear();
            }
        }

        IEnumerator IdleSearch()
        {
            while (idle)
            {
                Collider[] foundObjects = Physics.OverlapSphere (transform.position, interestRadius.maxValue, layersOfInterest);

                Collider mostInteresting = null;
                // Starting at -1 means a collider scored -1 is never chosen, so if every candidate
                // is rejected no event is raised.
                int currentInterest = -1;
                foreach(Collider found in foundObjects)
                {
                    int interest = MeasureInterest (found);
                    if (interest > currentInterest)
                    {
                        mostInteresting = found;
                        currentInterest = interest;
                    }
                }

                if (mostInteresting != null)
                {
                    recentColliders.Enqueue (mostInteresting);
                    // The queue keeps at most minBetweenRepeat recent picks and drops the oldest.
                    // For example, with 3, a fourth pick evicts the first.
                    if (recentColliders.Count > minBetweenRepeat)
                        recentColliders.Dequeue ();

                    EventManager.Trigger (new IdleLookBegun (mostInteresting.transform.position), gameObject);
                }

                float interval = Random.Range (searchInterval.minValue, searchInterval.maxValue);
                yield return new WaitForSeconds (interval);
            }
        }

        int MeasureInterest(Collider target)
        {
            if (target.gameObject == gameObject)
                return -1;

            //is the object looking at the target
            Vector3 difference = (target.transform.position - transform.position).normalized;
            // Targets behind the object, where the dot of the direction and forward is below
            // interestMinDot, are rejected.
            if (Vector3.Dot (difference, transform.forward) < interestMinDot)
                return -1;

            //has the object looked at target within minBetweenRepeat
            if (recentColliders.Contains (target))
                return recentColliders.ToList ().IndexOf (target);

            //is object too close
            float distance = Vector3.Distance (target.transform.position, transform.position);
            if (distance < interestRadius.minValue)
                return -1;

            // Closer targets score higher. For example, a maximum radius of 10 and a distance of
            // 3.4 give round(6.6) = 7.
            return Mathf.RoundToInt (interestRadius.maxValue - distance);
        }

    }

    public class IdleLookEnded : GameEvent
    {
    }

    public class IdleLookBegun : GameEvent
    {
        public IdleLookBegun(Vector3 target)
        {
            Target = target;
        }

        public Vector3 Target { get; private set; }
    }

}
