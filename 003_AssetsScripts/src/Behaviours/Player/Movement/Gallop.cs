/*
 * Holding either the gallop button or the gallop axis raises the player's locomotion target speed
 * to normalSpeed times speedMultiplier. Update then eases locomotion.currentTargetMoveSpeed toward
 * that target every frame. The fraction by which the speed exceeds normal also widens the camera
 * field of view and speeds up the animator. StartGallop and EndGallop pair a LookManager disable
 * push with a delayed pop, and they switch stamina regeneration off and back on.
 */
using System.Collections;
using Assets.Scripts.Behaviours.Application;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Movement {
    #region

    using CharacterUtils.Effects;
    using Mechanics;
    using Other.Attributes;

    #endregion

    /// <summary>
    /// Increases the player's locomotion speed when a button is held.
    /// </summary>
    [RequireComponent(typeof(PlayerLocomotion))]
    [MonoDoc("Increases the player's locomotion speed when a button is held.")]
    [RequireComponent(typeof(LookManager))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Stamina))]
    public class Gallop : MonoBehaviour {
        /// <summary>
        /// The axis counts as held only while GetAxis is strictly above downAxisThreashold.
        /// </summary>
        public string downAxis = "Gallop Axis";
        public float downAxisThreashold = .2f;
        public string downButton = "Gallop";
        public float speedMultiplier = 1.5f;
        [Tooltip("headLook will stay inactive for this long after gallop ends")]
        public float enablePersistence = .2f;
        public float animationSpeed;
        public float fieldOfViewAdjust = 1.15f;
        /// <summary>
        /// Per-second rate used as the Lerp factor; Mathf.Lerp clamps the factor at 1, so large
        /// values snap straight to the target.
        /// </summary>
        public float gallopLerp;

        private Animator animator;

        /// <summary>
        /// Button and axis both route through StartGallop and EndGallop, and this flag keeps them
        /// from pushing or popping the look stack twice.
        /// </summary>
        private bool galloping;
        private LookManager look;
        private PlayerLocomotion locomotion;
        /// <summary>
        /// Captured once in Start, so later edits to locomotion.normalMoveSpeed don't change the
        /// gallop target or percentLoco.
        /// </summary>
        private float normalSpeed;

        private Stamina stamina;
        private float speedTarget;
        private Camera.FieldOfViewManager fov;

        /// <summary>
        /// Last frame's axis state, so only press and release edges start or end a gallop.
        /// </summary>
        private bool prevAxisDown;

        private void Start() {
            locomotion = GetComponent<PlayerLocomotion>();
            fov = GlobalRequirements.Instance.mainCamera.GetComponent<Camera.FieldOfViewManager>();
            look = GetComponent<LookManager>();
            animator = GetComponent<Animator>();
            stamina = GetComponent<Stamina>();
            normalSpeed = locomotion.normalMoveSpeed;
            speedTarget = normalSpeed;
        }

        private void Update() {
            if(UnityEngine.Input.GetButtonDown(downButton))
                StartGallop();

            if(UnityEngine.Input.GetButtonUp(downButton))
                EndGallop();

            CheckAxisInput();

            // Gallop overwrites the locomotion target speed every frame, whether or not a gallop
            // is active.
            locomotion.currentTargetMoveSpeed = Mathf.Lerp(locomotion.currentTargetMoveSpeed,
                                                           speedTarget,
                                                           Time.deltaTime * gallopLerp);

            // For example, with normalSpeed 7 and current 10.5, percentLoco is 10.5 / 7 - 1 = 0.5,
            // and the FOV delta is 0.5 * 1.15 = 0.575.
            var percentLoco = locomotion.currentTargetMoveSpeed / normalSpeed - 1f;
            fov.DeltaChange(percentLoco * fieldOfViewAdjust);

            // With percentLoco 0.5 and animationSpeed 0.4, animator.speed is 1.2; it is 1 whenever
            // the speed equals normal.
            animator.speed = 1f + percentLoco * animationSpeed;
        }

        private void CheckAxisInput() {
            var down = UnityEngine.Input.GetAxis(downAxis) > downAxisThreashold;
            if(!prevAxisDown && down)
                StartGallop();
            if(prevAxisDown && !down)
                EndGallop();
            prevAxisDown = down;
        }

        private void StartGallop() {
            if(galloping){
                return;
            }
            galloping = true;
            speedTarget = normalSpeed * speedMultiplier;
            look.PushDisableStack();
            stamina.EnableRegeneration = false;
        }

        private void EndGallop() {
            if(!galloping){
                return;
            }
            galloping = false;
            speedTarget = normalSpeed;
            // The look stack is popped only after enablePersistence seconds, which keeps head look
            // inactive briefly after the gallop ends.
            StartCoroutine(PersistenceTimer());
            stamina.EnableRegeneration = true;
        }

        private IEnumerator PersistenceTimer() {
            yield return new WaitForSeconds(enablePersistence);
            look.PopDisableStack();
        }
    }
}
