/*
 * Holds shared limits that other scripts read when applying aim, movement and rotation. Start sets
 * them to no aim limit and multipliers of 1.
 */
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Serializable.Utilities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Transformation
{
	[MonoDoc("An interface for things to affect physical properties of a character. In order to work, the scripts that control these physical properties must take this into account. Each effect must only be used by ONE source, or conflicts will arise with 'previousValues'.")]
	public class PhysicalEffects : MonoBehaviour
	{
	    public float AimMaxDifference { get; set; }
        public float VelocityMultiplier { get; set; }
        public float RotationSpeedMultiplier { get; set; }

		void Start()
		{
            AimMaxDifference = float.PositiveInfinity;
            VelocityMultiplier = 1f;
            RotationSpeedMultiplier = 1f;
		}

		/// <summary>
		/// Returns true if the velocity is being limited by VelocityMultiplier
		/// </summary>
		public bool VelocityIsLimited()
		{
			// The 0.99 cut-off means a multiplier such as 0.995 still counts as unlimited. Before
			// Start runs, the multiplier is 0 and this returns true.
			return VelocityMultiplier < 0.99f;
		}
	}
}
