/*
 * Pushes the character down slopes each frame through CharacterMover, faster on steeper ground,
 * unless a Jumps component reports a jump in progress.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Behaviours.Player.Movement;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.HorseTag;
using Assets.Scripts.Serializable.Utilities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Transformation
{
	[RequireComponent(typeof(FlatGroundTester))]
	[RequireComponent(typeof(Utilities.CharacterMover))]
	[MonoDoc("Causes a character to slide when on slopes")]
	public class SlopeSlider : MonoBehaviour
	{
		private FlatGroundTester flatGroundTester;
		private Utilities.CharacterMover mover;
		private Jumps jumps;

		void Start()
		{
			flatGroundTester = GetComponent<FlatGroundTester>();
			mover = GetComponent<Utilities.CharacterMover>();
			jumps = GetComponent<Jumps>();
		}

		void Update()
		{
			if (!flatGroundTester.OnSlope)
			{
				return;
			}

			// Jumps is optional; a missing one never blocks sliding.
			if (jumps && jumps.IsInJump)
			{
				return;
			}

			float angleProportion = flatGroundTester.SlopeAngle / 90.0f;

			// Example: with gravity y of -9.81, a 30 degree slope gives proportion 1/3 and a slide
			// speed of about 3.27 per second.
			float slideSpeed = Mathf.Lerp(0, -Physics.gravity.y, angleProportion);
			// Scaled by deltaTime, so AddMove gets this frame's displacement.
			Vector3 move = flatGroundTester.SlopeDirection * slideSpeed * Time.deltaTime;

			mover.AddMove(move);
		}
	}
}
