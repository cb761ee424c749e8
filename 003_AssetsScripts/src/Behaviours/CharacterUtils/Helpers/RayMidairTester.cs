using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
    /// <summary>
    /// Checks if a character is midair using raycast, allows other scripts to see the result
    /// </summary>
    [MonoDoc("Checks if a character is midair using raycast, allows other scripts to see the result")]
    public class RayMidairTester : MonoBehaviour
    {
        [Tooltip("The character must be not touching the ground for this long to be considered midair")]
        public float timeToBeConsideredMidair;
        public float raycastDistance = 1;
        public float characterRadius = 1;
        public float upOffsetDistance;
        public LayerMask layerMask;

        private float setMidairTime;

        /// <summary>
        /// Returns true if the character is considered in the air.
        /// </summary>
        public bool IsMidair
        {
            get;
            private set;
        }

        /// <summary>
        /// The character's time in the air already.
        /// </summary>
        public float AirTime
        {
            get;
            private set;
        }

        /// <summary>
        /// The character's time on the ground already.
        /// </summary>
        public float GroundTime { get; private set; }

        /// <summary>
        /// Draws the same capsule that Update tests, so its placement can be tuned in the editor.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            // Subtracting moves the start downward, so positive offsets lower the capsule.
            Vector3 start = transform.position - Vector3.up * upOffsetDistance;
            Vector3 end = start + Vector3.down * raycastDistance;

            Gizmos.color = Color.red;
            Gizmos.DrawLine(start, end);
            Gizmos.DrawWireSphere(start, characterRadius);
            Gizmos.DrawWireSphere(end, characterRadius);
        }

        private void Update()
        {
            // While forced midair the ground test is skipped. AirTime and GroundTime are frozen.
            setMidairTime -= Time.deltaTime;
            if (setMidairTime > 0)
            {
                return;
            }

            Vector3 start = transform.position - Vector3.up * upOffsetDistance;
            Vector3 end = start + Vector3.down * raycastDistance;

            // Any collider in layerMask overlapping the capsule from start to end counts as
            // ground.
            if (Physics.CheckCapsule(start, end, characterRadius, layerMask))
            {
                // AirTime and GroundTime are exclusive: whenever one advances, the other is zero.
                AirTime = 0;
                GroundTime += Time.deltaTime;
                IsMidair = false;
            }
            else
            {
                AirTime += Time.deltaTime;
                GroundTime = 0;
                // Strictly greater, so a zero threshold still needs one airborne frame.
                if (AirTime > timeToBeConsideredMidair)
                {
                    IsMidair = true;
                }
            }
        }

		/// <summary>
		/// Forces the midair tester into the mid-air state.
		/// </summary>
		/// <param name="time">How long the character should be considered midair for.</param>
        public void SetMidair(float time)
        {
            IsMidair = true;
            setMidairTime = time;
            // Set to the threshold so the first airborne frame after the lock passes it
            // immediately.
            AirTime = timeToBeConsideredMidair;
        }
    }
}
