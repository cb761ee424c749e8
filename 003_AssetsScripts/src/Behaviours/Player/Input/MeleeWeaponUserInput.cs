/*
 * Calls MeleeSystem.Attack once on the frame the configured button goes down; holding the button
 * does not repeat the attack.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Melee;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Network.Activation;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Input
{
	[SetActiveWhenTheirs(false)]
	[RequireComponent(typeof(MeleeSystem))]
	[MonoDoc("Player controls for melee")]
	public class MeleeWeaponUserInput : MonoBehaviour
	{
		/// <summary>
		/// Input Manager button name, which has no default value here.
		/// </summary>
		public string button;
		private MeleeSystem meleeSystem;

		private void Start()
		{
			//Cache components
			meleeSystem = GetComponent<MeleeSystem>();
		}

		// Update is called once per frame
		private void Update ()
		{
			if(UnityEngine.Input.GetButtonDown(button))
				meleeSystem.Attack();
		}
	}
}
