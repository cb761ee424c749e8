/*
 * Turns the jump button into jumps. Pressing it makes a dodge jump if a dodge modifier (the axis
 * above its threshold, or the button) is held while moving, and a high jump otherwise. Releasing
 * it ends the jump's power.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.Player.Movement;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Input
{
    [SetActiveWhenTheirs(false)]
    [RequireComponent(typeof(MotionInfo))]
    [RequireComponent(typeof(Jumps))]
    [MonoDoc("Player controls for jumping and dodging")]
    public class JumpUserInput : MonoBehaviour
    {
        #region EDITOR EDITABLE
        public string jumpButton = "Jump";
        public string dodgeModifierAxis = "Gallop Axis";
        public float dodgeModifierAxisThreashold = .2f;
        [Space(10)]
        public string dodgeModifier = "Sprint";
        #endregion

        private Jumps jumper;
        private MotionInfo motionInfo;

        void Start()
        {
            jumper = GetComponent<Jumps>();
            motionInfo = GetComponent<MotionInfo>();
        }

        void Update()
        {
            if (UnityEngine.Input.GetButtonDown(jumpButton))
                Jump();
            // Press and release are checked separately, so both can fire in one frame and the
            // release still ends jump power.
            if (UnityEngine.Input.GetButtonUp(jumpButton))
                jumper.EndJumpPower();
        }

        void Jump()
        {
            bool dodgeAxis = UnityEngine.Input.GetAxis(dodgeModifierAxis) > dodgeModifierAxisThreashold;
            bool dodgeModifierButton = UnityEngine.Input.GetButton(dodgeModifier);
            // Without motion the modifier is ignored and a high jump is made.
            if ((dodgeAxis || dodgeModifierButton) && motionInfo.InMotion)
                jumper.DodgeJump();
            else
                jumper.HighJump();
        }

    }

}
