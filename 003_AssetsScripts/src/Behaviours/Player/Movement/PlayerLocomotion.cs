namespace Assets.Scripts.Behaviours.Player.Movement {
    #region

    using CharacterUtils.Helpers;
    using CharacterUtils.Transformation;
    using Other.Attributes;
    using UnityEngine;
    using Utilities;

    #endregion

    /// <summary>
    /// Controls movement of the player character.
    /// </summary>
    [RequireComponent(typeof(FlatGroundTester))]
    [RequireComponent(typeof(PhysicalEffects))]
    [RequireComponent(typeof(WaterTester))]
    [RequireComponent(typeof(MidairTester))]
    [MonoDoc("Controls movement of the player character.")]
    [RequireComponent(typeof(MotionInfo))]
    [RequireComponent(typeof(CharacterMover))]
    public class PlayerLocomotion : MonoBehaviour {

        /// <summary>
        /// The speed that the player is currently travelling
        /// </summary>
        [Tooltip("The speed that the player is currently travelling")]
        public float currentTargetMoveSpeed = 7f;

        // Speed at which a player accelerates towards the water's surface.
        [Tooltip("Speed at which a player accelerates towards the water's surface.")]
        public float buoyancy = 4.9f;

        /// <summary>
        /// The speed that the player will normally be at. Used to calculate animation weights.
        /// </summary>
        [Tooltip("The speed that the player will normally be at. Used to calculate animation weights.")]
        public float normalMoveSpeed = 7f;

        public float normalSwimSpeed = 5f;
        [Tooltip("Player rotation will be relative to this")]
        public GameObject directionObject;

        public float groundedRotateSpeed = 300f;
        public float midairRotateSpeed = 400f;
        public float waterRotateSpeed = 200f;
        public float midairMoveSpeed = 10f;
        public float midairMoveSpeedLerp;

        public float swimmingMoveSpeed = 5f;

        /// <summary>
        /// Ratio between transform.foreward and a direction saved
        /// before leaving the ground. The resulting direction is
        /// used to move the player.
        /// </summary>
        [Tooltip("Ratio between transform.foreward and a direction saved before leaving the ground. The resulting direction is used to move the player.")]
        public float midairDirectionBleed = .9f;

        public float moveSpeedLerp = 5f;

        private PhysicalEffects effects;
        private MidairTester midairTester;
        private WaterTester waterTester;
        private CharacterMover mover;
        private FlatGroundTester flatGroundTester;
        private MotionInfo motionInfo;

        private float currentLocomotionVelocity;
        private float rotateSpeed;
        private float surfacingVelocity;
        private Vector3 midairDirection;
        private Vector3 inputDirection;

        //Represents global player aim
        private float currentAim;

        #region Unity overrides

        #region Unity initializers

        /// <summary>
        /// Aim starts at the current yaw, so GetAimTargetDifferenceFromCurrent returns 0 until
        /// input arrives.
        /// </summary>
        private void Start() {
            currentAim = transform.eulerAngles.y;

            //Find our direction relative object
            if(directionObject == null){
                // Camera.main is null when no camera is tagged MainCamera, so a scene with no
                // directionObject needs one.
                directionObject = Camera.main.gameObject;
            }

            midairTester = GetComponent<MidairTester>();
            waterTester = GetComponent<WaterTester>();
            mover = GetComponent<CharacterMover>();
            effects = GetComponent<PhysicalEffects>();
            motionInfo = GetComponent<MotionInfo>();
            flatGroundTester = GetComponent<FlatGroundTester>();

            rotateSpeed = groundedRotateSpeed;
        }

        #endregion

        private void Update() {

            /**
             * You don't want to move anywhere if you're on a slope. Otherwise, you
             * will be unable to climb back up to safety (set in another update function)
             */
            if(flatGroundTester.OnSlope){
                // Returning here also skips mover.AddMove and the InMotion update, so InMotion
                // keeps its last value while on a slope.
                return;
            }
            // The order matters: midair sets rotateSpeed and the water update may then override
            // it, so swimming rotation wins over midair rotation.
            UpdateMidairMovement();
            UpdateWaterMovement();
            UpdateMovement();
        }

        #endregion

        #region Unity worker methods

        #region Update framerate methods

        /// <summary>
        /// Takes care of midair logic for when the player is jumping.
        /// </summary>
        private void UpdateMidairMovement() {
            if(midairTester.JustWentMidair){
                // The direction is captured only on the frame the player leaves the ground.
                midairDirection = transform.forward;
            }
            rotateSpeed = midairTester.IsMidair
                                   ? midairRotateSpeed
                                   : groundedRotateSpeed;
        }

        /// <summary>
        /// Updates movement variables to the apropriate values whne the
        /// player is in contact with water.
        /// </summary>
        private void UpdateWaterMovement() {
            rotateSpeed = waterTester.IsSwimming
                                   ? waterRotateSpeed
                                   : rotateSpeed;
        }



        /// <summary>
        /// Computes tme player's movement vector, otating the character
        /// controller and passing the movement vector to the characterController.
        /// </summary>
        private void UpdateMovement() {
            var targetLocomotionVelocity = 0f;

            //If there's some movement
            if(inputDirection.magnitude > .1) {
                //And rotate the user to match the movemnt input direction
                Rotate(inputDirection, effects.RotationSpeedMultiplier);
                // Clamp01 caps input such as a diagonal of magnitude 1.41 at full speed. Example:
                // input 0.5 on the ground at 7 gives a target of 3.5.
                float velocityMult = effects.VelocityMultiplier
                        * Mathf.Clamp01(inputDirection.magnitude);

                //Then, ebpending on the state, update the target locomotion speed
                //to match current state
                if(waterTester.IsSwimming) {
                    targetLocomotionVelocity = swimmingMoveSpeed * velocityMult;
                } else if(midairTester.IsMidair) {
                    targetLocomotionVelocity = midairMoveSpeed * velocityMult;
                } else {
                    targetLocomotionVelocity = currentTargetMoveSpeed * velocityMult;
                }
            }

            /**
             * Correctly lerp the player's current locomotion velocity to its target.
             * The type of lerp performed depends on * some state conditions, and may be
             * local or global
             */
            float lerpAmount = midairTester.IsMidair
                                        ? midairMoveSpeedLerp
                                        : moveSpeedLerp;
            // Lerp clamps t to 0..1. Example: from 0 toward 7 with a lerp of 5 and deltaTime 0.02,
            // t is 0.1, giving 0.7 this frame. With the default midairMoveSpeedLerp of 0, speed
            // holds constant while midair.
            var lerpedLocomotionVelocity = Mathf.Lerp(currentLocomotionVelocity,
                                                    targetLocomotionVelocity,
                                                    lerpAmount * Time.deltaTime);
            /* Calculate the character controller's actual move vector. The move vector
             * depends on state conditions. Note that the move vector doesn't include the
             * lerpedLocomotionVelocity as part of its magnitude by any means.
             */
            Vector3 moveVector = midairTester.IsMidair
                                         ? CalculateMidairMoveDirection()
                                         : transform.forward;

            // Apply the lerpedLocomotionVelocity now to the move vector,
            // multiplying it by deltaTime afterwards.
            moveVector *= lerpedLocomotionVelocity;

            // The direction has unit length, so the frame distance is speed * deltaTime, e.g. 7 *
            // 0.02 = 0.14.
            mover.AddMove(moveVector * Time.deltaTime);

            //If we're swimming, apply in swimming stuff
            if(waterTester.IsSwimming) {
                // Reduce this gravitation velocity, becase: "You float,
                // Motherfucker!"
                mover.ReduceGravitationalVelocity();

                // Increase the rate at which the character controller will
                // move up
                surfacingVelocity += buoyancy * Time.deltaTime;
                // Upward speed grows by buoyancy each second while swimming: after 1 s it is about
                // 4.9 units/s. It drops back to 0 once out of water.
                mover.AddMove(Vector3.up * surfacingVelocity * Time.deltaTime);
            } else {
                //Make sure we don't sudedenyl shoot up as we leave water.
                surfacingVelocity = 0f;
            }

            // Update the player's currentLocomotionVelocity.
            currentLocomotionVelocity = moveVector.magnitude;

            // Animate the character, if there's actual movement
            motionInfo.InMotion = inputDirection.magnitude > .1f;
        }

        /// <summary>
        /// Determines the direction whech the player will end up traveling
        /// in midair. Takes into account prior input and the character's motion
        /// direction before going midair.
        /// </summary>
        /// <returns>The resulting direction lerping between the
        /// direction of the player transform and midairDirection's magnitude</returns>
        private Vector3 CalculateMidairMoveDirection() {
            // A bleed of 0.9 moves 90% of the way toward the saved direction. Normalizing keeps
            // speed independent of the blend. Exactly opposite directions at a bleed of 0.5 blend
            // to zero and give no movement.
            return Vector3.Lerp(transform.forward, midairDirection, midairDirectionBleed)
                          .normalized;
        }

        /// <summary>
        /// Causes the player to face the specified direction
        /// </summary>
        /// <param name="directionVector"></param>
        /// <param name="rotateSpeedMultiplier"></param>
        private void Rotate(Vector3 directionVector, float rotateSpeedMultiplier) {
            // The angle to rotate by from directionObject's angle to compute the
            // input angle for smoothing
            float multTheta = -directionObject.transform.eulerAngles.y
                              * Mathf.Deg2Rad
                              - (Mathf.PI / 2);

            // Sum the atan of the input direction with the angle multiplier
            // and a half turn
            float theta = Mathf.Atan2(directionVector.z, directionVector.x);
            // Worked example: camera yaw 0 with input (0,0,1) gives theta = π and aim 0. Input
            // (1,0,0) gives aim 90. Camera yaw 90 with input (0,0,1) gives aim 90, so aim is
            // camera yaw plus the input angle.
            theta = multTheta + theta + Mathf.PI;

            // Convert theta into degrees for comparison using MoveTowardsAngle
            currentAim = -theta * Mathf.Rad2Deg + 180f;

            // Caculate the rotation to be used in the Y axis based on user
            // input directions
            float rotatingAmount = rotateSpeed * rotateSpeedMultiplier * Time.deltaTime;

            // Calculate the new y angle, and save it back to the transform's euler
            // angles
            float newAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.y, currentAim,
                                                    rotatingAmount);
            // Only yaw changes; pitch and roll are kept.
            Vector3 newEulerAngles = transform.eulerAngles;
            newEulerAngles = new Vector3(newEulerAngles.x, newAngle, newEulerAngles.z);
            transform.eulerAngles = newEulerAngles;
        }

        #endregion

        #endregion

        #region public methods

        /// <summary>
        /// Returns the normalized velocity, between
        /// 0 and 1, of the total velocity of the player. This is
        /// affected by multipliers (such as those that slow down
        /// the player, weighting the data to a smaller range).
        /// To normalize the values between 0 and 1, the player's
        /// Forward speed is used as the denominator.
        /// <para>Currently, the weighted velocity is used to apply
        /// animation weights.</para>
        /// </summary>
        /// <returns></returns>
        public float GetCurrentLocoVelocityPercentage() {
            // This is not clamped: galloping at 10.5 on the ground gives 10.5 / 7 = 1.5.
            var velocty = (waterTester.IsSwimming)
                                  ? currentLocomotionVelocity / normalSwimSpeed
                                  : currentLocomotionVelocity / normalMoveSpeed;

            return velocty;
        }

        /// <summary>
        /// Used for gameplay decision making
        /// </summary>
        /// <returns></returns>
        public float GetAimTargetDifferenceFromCurrent() {
            // The result is the current yaw minus the aim, wrapped to -180..180.
            return Mathf.DeltaAngle(currentAim, transform.eulerAngles.y);
        }


        public void SetInputDirection(Vector3 input) {
            // This is read by the next Update, and its magnitude drives both the dead zone and the
            // speed scale.
            inputDirection = input;
        }

        #endregion
    }
}
