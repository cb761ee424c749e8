/*
 * Reads the keyboard and joystick axes every frame and sends one ground-plane direction to the
 * PlayerLocomotion on the same object. The joystick reading is smoothed over time, while the
 * keyboard reading is used raw. Whichever of the two has the larger magnitude that frame is the
 * one used.
 */
using Assets.Scripts.Behaviours.Player.Movement;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Input
{
	[SetActiveWhenTheirs(false)]
	[RequireComponent(typeof(PlayerLocomotion))]
	[MonoDoc("Player controls for movement")]
	public class LocomotionUserInput : MonoBehaviour
	{
		public string keyboardHorizontalName = "Keyboard Horizontal";
		public string keyboardVerticalName   = "Keyboard Vertical";

		public string joystickHorizontalName = "Joystick Horizontal";
		public string joystickVerticalName   = "Joystick Vertical";
		public float  joystickSmoothing      = 10.0F;

		private Vector3 prevJoystickInput;
		private PlayerLocomotion playerLocomotion;

		private void Start()
		{
			playerLocomotion = GetComponent<PlayerLocomotion>();
		}
		
		private void Update()
		{
			Vector3 keyboardInput = GetInputDirection(keyboardHorizontalName, keyboardVerticalName);

			// Moves the stored joystick value part of the way toward the new reading each frame.
			// With smoothing 10 at 0.02 s per frame the factor is 0.2, so it closes 20% of the
			// gap.
			prevJoystickInput = Vector3.Lerp(
				prevJoystickInput,
				GetInputDirection(joystickHorizontalName, joystickVerticalName),
				joystickSmoothing * Time.deltaTime);

			//Whichever one is the most resposnive, is the input that is taken
			Vector3 direction = keyboardInput.magnitude > prevJoystickInput.magnitude ? keyboardInput : prevJoystickInput;

			playerLocomotion.SetInputDirection(direction);
		}

		private Vector3 GetInputDirection(string xAxis, string yAxis)
		{
			float horizontal = UnityEngine.Input.GetAxis(xAxis);
			float vertical   = UnityEngine.Input.GetAxis(yAxis);

			return new Vector3(horizontal, 0, vertical);
		}
	}
}
