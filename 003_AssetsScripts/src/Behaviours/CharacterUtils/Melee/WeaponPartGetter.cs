/*
 * Exposes the weapon's slash effect transform so WeaponLoader can hand it to MeleeEffects.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
	[MonoDoc("Used to ease the finding of parts")]
	public class WeaponPartGetter : MonoBehaviour
	{
		public Transform slashEffectObject;
	}
}
