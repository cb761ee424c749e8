/*
 * Spawns a splash or ripple where the character enters a trigger tagged Water, choosing by how
 * fast it is moving down.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Events;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Transformation
{
	[MonoDoc("Used to spawn water-based particle effects.")]
	[RequireComponent(typeof(Utilities.CharacterMover))]
	public class WaterEffects : MonoBehaviour
	{
		public GameObject rippleEffect = null;
		public GameObject splashEffect = null;
		
		public float splashThreshold = 0;

		private Utilities.CharacterMover characterMover;
		
		void Start()
		{
			characterMover = GetComponent<Utilities.CharacterMover>();
		}

		void OnTriggerEnter(Collider other)
		{
			if (other.tag == "Water")
			{
			    // Effects sit at the character's x and z and at the water object's y.
			    Vector3 position = new Vector3(transform.position.x,other.gameObject.transform.position.y,transform.position.z);
			    // Example: downwardVelocity -6 with splashThreshold 5 gives 6 >= 5, a splash; -3
			    // gives a ripple.
			    if (-characterMover.downwardVelocity >= splashThreshold)
			    {
					Instantiate(splashEffect, position, Quaternion.Euler(new Vector3(90, 0, 0)));
			    }
			    else
			    {
					Instantiate(rippleEffect, position, Quaternion.identity);
			    }
			}
		}
	}
}
