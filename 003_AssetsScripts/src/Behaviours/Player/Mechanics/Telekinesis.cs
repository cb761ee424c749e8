/*
 * Picks up an object tagged TELEKINETIC when a UseObject event reaches this object while nothing
 * is held. Any later TELEKINETIC event drops the held object, whichever object the event names.
 * While an object is held, its rigidbody, if it has one, is kinematic, and Update eases it toward
 * the positioner, never below minHeight above this object.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage.Events;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Mechanics
{
	[MonoDoc("Allows the player to pickup and place pre-determined objects using magic")]
	public class Telekinesis : MonoBehaviour , EventListener<UseObject>
	{
		public Transform positioner;
		public float lerpSpeed;
		public float minHeight;

		private Transform target;

		private void Start()
		{
			EventManager.RegisterListener(this, gameObject);
		}

		public void HandleEvent(UseObject evt)
		{
			if ( evt.Target.HasHorseTag( Other.Utilities.HorseTag.HorseTagEnum.TELEKINETIC) )
			{
				if (target == null)
				{
					Pickup(evt.Target);
				}
				else
				{
					Drop();
				}
			}
		}

		private void Pickup(GameObject newTarget)
		{
			target = newTarget.transform;

			if ( target.rigidbody != null )
				target.rigidbody.isKinematic = true;
		}

		private void Drop()
		{
			if ( target.rigidbody != null)
				target.rigidbody.isKinematic = false;

			target = null;
		}

		private void Update()
		{
			if (target == null) return;

			//Y
			Vector3 dest = positioner.position;
			if (dest.y < transform.position.y + minHeight)
			{
				dest.y = transform.position.y + minHeight;
			}

			// The lerp factor is lerpSpeed times the frame time, so with lerpSpeed 5 at 0.02 s the
			// object covers 10% of the remaining gap per frame.
			target.position = Vector3.Lerp(target.position, dest, Time.deltaTime * lerpSpeed);
		}
	}
}
