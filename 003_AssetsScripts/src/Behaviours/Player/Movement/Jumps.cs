using UnityEngine;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Actions;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;
using Assets.Scripts.Serializable.CharacterUtils;

namespace Assets.Scripts.Behaviours.Player.Movement {
    /// <summary>
    /// Controls player character jumping.
    /// </summary>
    [RequireComponent(typeof(PhysicalEffects))]
    [RequireComponent(typeof(ActionExecutor))]
    [RequireComponent(typeof(MidairTester))]
    [RequireComponent(typeof(Stamina))]
    [RequireComponent(typeof(MotionPredictor))]
    [RequireComponent(typeof(WaterTester))]
    [RequireComponent(typeof(FlatGroundTester))]
    [MonoDoc("Controls player character jumping.")]
    public class Jumps : MonoBehaviour, EventListener<ActionBegun>, EventListener<ActionEnded> {
        public ActionProperties dodge;
        public ActionProperties highJump;
        public int staminaUseage;
        [Tooltip("Player's Midair proeprty will be forced to true for this long when a jump starts")]
        public float setMidairTime;
        /// <summary>
        /// Max number of jumps that can be executed before landing.
        /// Prevents double jumping.
        /// </summary>
        [Tooltip("Max number of jumps that can be executed before landing. Prevents double jumping.")]
        public int maxConsecutiveJumps = 1;
        /// <summary>
        /// Maximum execution time after a jump action is requested
        /// </summary>
        [Tooltip("Maximum execution time after a jump action is requested")]
        public float actionTimeout = .25f;
        /// <summary>
        /// How quickly the jump motion will execute when the jump is unpowered
        /// (controls released)
        /// </summary>
        [Tooltip("How quickly the jump motion will execute when the jump is unpowered (controls released)")]
        public float unpoweredJumpSpeed = 1f;

        /// <summary>
        /// How quickly the jump motion will execute when the jump is powered
        /// (controls held down)
        /// </summary>
        [Tooltip("How quickly the jump motion will execute when the jump is powered (controls held down)")]
        public float poweredJumpSpeed = 1f;

        private PhysicalEffects pEffects;
        private CharacterController characterController;
        private ActionExecutor singleActionExecutor;
        private WaterTester waterTester;
        private FlatGroundTester flatGroundTester;
        private Stamina stamina;
        private MidairTester midair;

        // How many jumps have been executed since landing. Compared against
        // maxConsecutiveJumps
        private int consecutiveJumps;

        public bool IsInJump { get; private set; }

        #region Unity overrides

        #region Unity initializers

        private void Start() {
            pEffects = GetComponent<PhysicalEffects>();
            characterController = GetComponent<CharacterController>();
            singleActionExecutor = GetComponent<ActionExecutor>();
            waterTester = GetComponent<WaterTester>();
            flatGroundTester = GetComponent<FlatGroundTester>();
            stamina = GetComponent<Stamina>();
            midair = GetComponent<MidairTester>();

            EventManager.RegisterListener<ActionEnded>(this, this);
            EventManager.RegisterListener<ActionBegun>(this, this);
        }

        #endregion

        #region Unity worker methods

        /// <summary>
        /// A jump action is only ended once the controller is grounded or swimming. EndJump runs
        /// only if the executor accepts the manual end.
        /// </summary>
        private void Update() {
            if((singleActionExecutor.GetCurrentAction() == dodge)
               || (singleActionExecutor.GetCurrentAction() == highJump)) {
                if(characterController.isGrounded || (waterTester.IsSwimming)) {
                    // The action is read before TryManualEnd, so EndJump resets the jump that was
                    // running rather than whatever the executor reports afterwards.
                    var currentAction = singleActionExecutor.GetCurrentAction();

                    if(singleActionExecutor.TryManualEnd()) {
                        EndJump(currentAction);
                    }
                }
            }
        }

        #endregion

        #endregion

        #region public methods

        /// <summary>
        /// Called by plaeryr Actions Controls to execute a jump
        /// action.
        /// </summary>
        public void DodgeJump() {
            // The && short-circuits, so stamina is only spent when CanJump passes. A high jump
            // spends none.
            if(CanJump() && stamina.TryUseStamina(staminaUseage)){
                StartJump(dodge);
            }
        }
        // Called by player Actions controls to execute a high
        // jump action.
        public void HighJump() {
            if(CanJump()){
                StartJump(highJump);
            }
        }

        /// <summary>
        /// Called by player Actions controls to end the current Jump, so long
        /// as the current action is a jump.
        /// </summary>
        public void EndJumpPower() {
            if(!IsInJump) {
                return;
            }

            // timeMultiplier lives on the ActionProperties shared with the dodge and highJump
            // fields. It keeps this value until StartJump or EndJump overwrites it.
            if(singleActionExecutor.IsCurrentMotionAnimating()) {
                singleActionExecutor.GetCurrentAction()
                    .motion.timeMultiplier = unpoweredJumpSpeed;
            }
        }

        /// <summary>
        /// Checks if a jump can be executed. Conditions are whether the
        /// player has exceeded the number of consecutive jumps, and whether
        /// the player is currently limited in motion by another physical
        /// effect.
        /// </summary>
        /// <returns></returns>
        private bool CanJump() {
            //You may not jump from a slope
            if(flatGroundTester.OnSlope){
                return false;
            }

            //You may not jump while in midair
            if(midair.IsMidair){
                return false;
            }

            // With maxConsecutiveJumps = 1, one ActionBegun blocks further jumps until EndJump
            // resets the count to 0.
            return (consecutiveJumps < maxConsecutiveJumps)
                && !pEffects.VelocityIsLimited();
        }

        //Keep count of consecutve jumps
        public void HandleEvent(ActionBegun evt) {
            // This counts every ActionBegun delivered to this listener, not only jumps. Only
            // EndJump clears the count.
            consecutiveJumps++;
        }

        /// <summary>
        /// Makes sure that Jump logic is executed when the jump ends. This is necessary for the
        /// case when a user is holding the jump input, and stacks up jump actions. When the jmp ends,
        /// queued jumps begin, but we are technically still jumping. We rely on the event to make sure
        /// said queued jumps are properly executed.
        /// </summary>
        /// <param name="evt"></param>
        public void HandleEvent(ActionEnded evt) {
            // Any ended action delivered here resets IsInJump, the counter and that action's
            // timeMultiplier.
            EndJump(evt.Action);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Begins a jump. Logic is performed to ensure the player lands
        /// on the ground and without player input control when the action
        /// has ended.
        /// </summary>
        /// <param name="action"></param>
        private void StartJump(ActionProperties action) {
            IsInJump = true;

            // Midair is forced first, so the IsMidair check in CanJump can refuse a second jump
            // before the controller has left the ground.
            midair.SetMidair(setMidairTime);

            //Push the action stack
            singleActionExecutor.EnqueueAction(action, true, actionTimeout,this);

            //Make sure we jump at the proper speed
            action.motion.timeMultiplier = poweredJumpSpeed;
        }

        /// <summary>
        /// Called when the jump action has finished execution. Hand over control to the player.
        /// </summary>
        private void EndJump(ActionProperties action) {
            // The properties object is shared, so this is restored to keep the next use of the
            // action from inheriting the jump speed.
            action.motion.timeMultiplier = 1f;
            IsInJump = false;
            consecutiveJumps = 0;
        }

        #endregion
    }
}
