/*
 * A navigator that reuses the last waypoint it computed instead of asking the base navigator on
 * every call. It requests a fresh waypoint only when none is cached, when the path target has
 * moved farther than distanceToReCalculate since the last request, or when the motor reports it is
 * already at the cached waypoint.
 */
using RAIN.Motion;
using RAIN.Navigation;
using RAIN.Navigation.NavMesh;
using RAIN.Navigation.Targets;
using RAIN.Serialization;
using UnityEngine;

namespace Assets.Scripts.Other.RainNavigators {

    //Takes the given move target and returns the waypoint toward it. Caches waypoint for speed
    [RAINSerializableClass]
    public class CachedNavigator : BasicNavigator {

        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float distanceToReCalculate;
        private float distanceToCalculateSqr;
        
        private Vector3 previousPosition;
        private MoveLookTarget cachedTarget;




        public override void Start()
        {
            // Squared once here so each call compares squared distances without a square root; a
            // threshold of 2 becomes 4.
            distanceToCalculateSqr = Mathf.Pow(distanceToReCalculate, 2);
            base.Start();
        }

        public override MoveLookTarget GetNextPathWaypoint(bool allow3DMovement, bool allowOffGraphMovement, MoveLookTarget cachedMoveLookTarget = null)
        {
            float dist = (previousPosition - pathTarget.Position).sqrMagnitude;
            if (cachedTarget == null || dist > distanceToCalculateSqr || AI.Motor.IsAt(cachedTarget))
            {
                previousPosition = pathTarget.Position;
                cachedTarget = base.GetNextPathWaypoint(allow3DMovement, allowOffGraphMovement, cachedMoveLookTarget);
                return cachedTarget;
            }

            return cachedTarget;
        }
    }
}
