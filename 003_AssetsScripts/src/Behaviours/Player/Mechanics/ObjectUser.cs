/*
 * Lets the player select and use objects by entering their trigger colliders. Entering a trigger
 * fetches its UseableObject and, when no usage logic is active or the old one is ready to be
 * destroyed, asks it for a new UseageType bound to this user. That logic then gets DoSelect on
 * entry, DoInteract on a button press and DoDeSelect on leaving. Once it reports ReadyToDestroy,
 * Update and OnTriggerExit ignore it until the next trigger entry replaces it.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.ObjectUseage;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Mechanics
{
	[MonoDoc("Allows the player to interact with usable objects such as switches and doors")]
	public class ObjectUser : MonoBehaviour
	{
		[NearObsolete("Function will be replaced by uGUI system")]
		[Tooltip("Message to show the user when near a usable object")]
		public GameObject messageObject;

		[Tooltip("Used to call GameEvents")]
		public GameObject characterObject;
		public string button;

		public AProps       clipProps;
		public AudioClip    selectClip;
		public AudioClip    deSelectClip;
		public HornEffects  hornEffects;

		[Tooltip("Time after using an object that the object can be re-selected")]
		public float         reSelectDelay;

		public UsageCurves selectionCurve;
		public UsageCurves usageCurve;
		
		private UseageType useageLogic;
		private Collider   curentObject;

		private void Update()
		{
			//No trigger nearby
			if ( useageLogic == null )
				return;

			if ( useageLogic.ReadyToDestroy() )
				return;
			
			if (UnityEngine.Input.GetButtonDown(button))
			{
				//Let usage logic do what it wants
				useageLogic.DoInteract();
			}
		}

		/// <summary>
		/// When in range of a usable object trigger
		/// </summary>
		private void OnTriggerEnter(Collider c)
		{
			//Load the usable object
			var obj = c.GetComponent<UseableObject>();
			// Every trigger the player touches is expected to carry a UseableObject; any other
			// trigger throws.
			if ( obj == null) throw new MissingComponentException("No UseableObject component found on " + c.name);

			if ( useageLogic == null || useageLogic.ReadyToDestroy() ) 
				useageLogic = obj.useageType.GetUseageType(this);


			if (!useageLogic.ReadyForNewObject()) return;


			useageLogic.DoSelect(obj);
			curentObject = c;
		}

		/// <summary>
		/// When leaving range of a usable object trigger
		/// </summary>
		private void OnTriggerExit(Collider c)
		{

			if (useageLogic == null)
				return;

			if (useageLogic.ReadyToDestroy())
				return;

			// Only leaving the last selected collider deselects; exiting any other overlapping
			// trigger is ignored.
			if (curentObject != c) return;

			useageLogic.DoDeSelect();
		}
	}
}
