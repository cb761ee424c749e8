using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
	/// <summary>
	/// Used to centralize testing of a character being midair.
	/// </summary>
    [MonoDoc("Used to centralize testing of a character being midair.")]
    [RequireComponent(typeof(CharacterController))]
    [RequireComponent(typeof(WaterTester))]
    public class MidairTester : MonoBehaviour
    {
        [Tooltip("The character must be not touching the ground for this long to be considered midair. Helps to prevent 3.")]
        public float timeToBeConsideredMidair;

        private CharacterController characterController;
        private WaterTester waterTester;

        private float setMidairTime;

        /// <summary>
        /// True if the character is considered in the air
        /// </summary>
        public bool IsMidair
        {
            get;
            private set;
        }

        /// <summary>
        /// True if the character just went midair this frame
        /// </summary>
        public bool JustWentMidair { get; private set; }

        /// <summary>
        /// The amount of time the character has been consecutively midair...roughly.
        /// </summary>
        public float AirTime {
            get;
            private set;
        }

        private void Start()
        {
            characterController = GetComponent<CharacterController>();
            waterTester = GetComponent<WaterTester>();
        }

        /// <summary>
        /// Forces the checker into the midair state.
        /// </summary>
        /// <param name="time">How long the character should be considered midair for.</param>
        public void SetMidair(float time)
        {
            // Pre-filling AirTime to the threshold means the first airborne Update after the lock
            // passes the threshold at once.
            AirTime = timeToBeConsideredMidair;
            IsMidair = true;
            setMidairTime = time;
        }

        private void Update()
        {
            // While the forced time is positive the whole Update is skipped. Ground contact cannot
            // clear IsMidair, and JustWentMidair keeps its last value.
            setMidairTime -= Time.deltaTime;

            if (setMidairTime > 0)
            {
                return;
            }

            JustWentMidair = false;
            if (!characterController.isGrounded && !waterTester.IsSwimming)
            {
                AirTime += Time.deltaTime;
                if (AirTime > timeToBeConsideredMidair)
                {
                    IsMidair = true;
                    // True only on the Update where AirTime first passes the threshold. With a
                    // threshold of 0.2 and frames of 0.05, AirTime 0.25 gives true and 0.30 gives
                    // false.
                    JustWentMidair = AirTime <= timeToBeConsideredMidair + Time.deltaTime;
                }
            }
            else if (!characterController.isGrounded && waterTester.IsSwimming)
            {
				IsMidair = true;
            }
            else
            {
                // Grounded, whether swimming or not, resets the air timer.
                AirTime = 0f;
                IsMidair = false;
            }
        }
    }
}
