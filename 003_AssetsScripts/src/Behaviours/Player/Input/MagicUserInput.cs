using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Developer;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Input
{
	[RequireComponent(typeof(MagicControl))]
	[MonoDoc("Player controls for magic")]
	[SetActiveWhenTheirs(false)]
	public class MagicUserInput : MonoBehaviour, EventListener<DeveloperLockTargetEvent>
	{
		[Tooltip("The player can change the current spell by affecting this axis<")]
		public string spellSelectAxis = "Spell Select";

		public string spellCastAxis   = "Cast Spell Axis";

		public string spellCastButton = "Cast Spell";

		/// <summary>
		/// When using a controller with an analogue trigger, this defines how far the trigger must be pulled to cast
		/// </summary>
		[Tooltip("When using a controller with an analogue trigger, this defines how far the trigger must be pulled to cast")]
		public float castSpellAxisThreashold = 0.2f;

		/// <summary>
		/// Only layers in this mask will be aimed at
		/// </summary>
		[Tooltip("Only layers in this mask will be aimed at")]
		public LayerMask aimLayerMask = ~0;

		/// <summary>
		/// The max distance aim calculations will be done at
		/// </summary>
		[Tooltip("The max distance aim calculations will be done at")]
		public float maxAimDistance = 100f;

		/// <summary>
		/// Where to calculate aim from. Should be the same as Magic.spellSourcePosition
		/// </summary>
		[Tooltip("Where to calculate aim from. Should be the same as Magic.spellSourcePosition")]
		public Transform castPosition;

		private Transform cameraTransform;
		private bool      prevCastAxisDown;

		/// <summary>
		/// Used for only calling the weapon selection system when a button is firsed pressed
		/// </summary>
		private bool weaponSelectButtonDownLastFrame;
		private MagicControl magicControl;

		private Transform lockTarget;

		private Collider[] cullColliders;

		private void Start()
		{
			cameraTransform = UnityEngine.Camera.main.transform;
			magicControl    = GetComponent<MagicControl>();

			// These are this object's own colliders and its children's. They are removed from aim
			// raycast hits so the player never aims at itself.
			cullColliders = GetComponentsInChildren<Collider>();

			EventManager.RegisterListener(this as EventListener<DeveloperLockTargetEvent>, gameObject);
		}

		private void Update()
		{
			CheckSelection();	
			CheckBinaryCasting();
			CheckAxisCasting();
		}

		/// <summary>
		/// While held, the button sends DOWN on the press frame, HOLD every frame it is held, and
		/// UP on the release frame. The press frame therefore sends both DOWN and HOLD.
		/// </summary>
		private void CheckBinaryCasting()
		{
			if (UnityEngine.Input.GetButtonDown(spellCastButton))
			{
				EventManager.Trigger(new SpellCastInput(MagicInputType.DOWN, CalculateAim()), gameObject );
			}

			if (UnityEngine.Input.GetButton(spellCastButton))
			{
				EventManager.Trigger(new SpellCastInput(MagicInputType.HOLD, CalculateAim()), gameObject );
			}

			if (UnityEngine.Input.GetButtonUp(spellCastButton))
			{
				EventManager.Trigger(new SpellCastInput(MagicInputType.UP, CalculateAim()), gameObject );
			}
		}

		/// <summary>
		/// Builds the same DOWN/HOLD/UP edges from an analogue axis. A value above
		/// castSpellAxisThreashold (0.2, a fifth of full pull) counts as pressed.
		/// </summary>
		private void CheckAxisCasting()
		{
			bool castAxisDown = UnityEngine.Input.GetAxis(spellCastAxis) > castSpellAxisThreashold;

			if (!prevCastAxisDown && castAxisDown)
			{
				EventManager.Trigger(new SpellCastInput(MagicInputType.DOWN, CalculateAim()), gameObject);
			}

			if (castAxisDown)
			{
				EventManager.Trigger(new SpellCastInput(MagicInputType.HOLD, CalculateAim()), gameObject);
			}

			if (prevCastAxisDown && !castAxisDown)
			{
				EventManager.Trigger(new SpellCastInput(MagicInputType.UP, CalculateAim()), gameObject);
			}

			// This must be stored after the checks above. Stored earlier, the press and release
			// edges would never be seen.
			prevCastAxisDown = castAxisDown;	
		}

		private void CheckSelection()
		{	
			//Select spells using number keys 1-9
			for (int i = 0; i < (int)KeyCode.Alpha9 - (int)KeyCode.Alpha0; i++)
			{
				int pressed = i + 1;
				if (pressed <= 9 && UnityEngine.Input.GetKeyDown(pressed.ToString(CultureInfo.InvariantCulture)))
				{
					EventManager.Trigger(new SpellSelectInput(i, false, true), gameObject);
				}
			}

			//Spell cycling
			float weaponAxis = UnityEngine.Input.GetAxis(spellSelectAxis);
			// Dead zone of 0.1. The flag below makes one push of the axis step only once, however
			// long it is held.
			if (Mathf.Abs(weaponAxis) > 0.1)
			{
				//New key was hit
				if (!weaponSelectButtonDownLastFrame)
				{
					// Steps one spell up or down from the current one. Out-of-range indices are
					// passed on unchecked here.
					int spellNum = magicControl.GetCurrentSpellNum() + (weaponAxis > 0.1 ? 1 : -1);
					EventManager.Trigger(new SpellSelectInput(spellNum, false, true), gameObject);
				}

				weaponSelectButtonDownLastFrame = true;
			}
			else
			{
				weaponSelectButtonDownLastFrame = false;
			}
		}

		/// <summary>
		/// Gets a normalised vector from the player's position to direction they are aiming
		/// </summary>
		private Vector3 CalculateAim()
		{
			// The Unity object test is false for null or destroyed targets. A locked target is
			// aimed at 2 units below its position.
			if (   lockTarget   )
			{
				return (lockTarget.position.SetY(lockTarget.position.y - 2) - castPosition.position).normalized;
			}

			//Raycast from the camera's forward axis
			Vector3 origin    = cameraTransform.position;
			Vector3 direction = cameraTransform.forward;
			// RaycastAll returns hits in no guaranteed order, so the nearest hit is picked with
			// MinBy below.
			RaycastHit[] hits = Physics.RaycastAll(origin, direction, maxAimDistance, aimLayerMask)
				.Where(h => !cullColliders.Contains(h.collider)).ToArray();

			if (hits.Any())
			{
				RaycastHit hit = hits
					.MinBy(h => h.distance);
				Vector3 dir = hit.point - castPosition.position;
				return dir.normalized;
			}

			//Vector projected from the camera's forward axis to the max target distance
			Vector3 cameraPos = origin + direction * maxAimDistance;
			return ( cameraPos - castPosition.position ).normalized;
		}

		public void HandleEvent(DeveloperLockTargetEvent evt)
		{
			// A null Target clears the lock, so aiming goes back to the camera ray.
			lockTarget = evt.Target;
		}
	}
}
