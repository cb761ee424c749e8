/*
 * Spawns the weapon prefab in Awake and wires it to this character before other components' Start
 * runs. The slash effect goes to MeleeEffects and the weapon transform to MeleeSystem, and the
 * weapon follows mountPoint under parent.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Outfit;
using Assets.Scripts.Behaviours.CharacterUtils.Transformation;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
	[RequireComponent(typeof(MeleeEffects))]
	[RequireComponent(typeof(MeleeSystem))]
	[MonoDoc("Instantiates and loads a melee weapon for a character.")]
	public class WeaponLoader : MonoBehaviour
	{
		public GameObject weaponPrefab;
		public Transform mountPoint;
		public Transform parent;

		void Awake()
		{
			GameObject weaponGameObject = Instantiate(weaponPrefab) as GameObject;
			// If the cast fails, nothing is wired and MeleeSystem.weaponObject keeps its inspector
			// value.
			if (weaponGameObject == null)
			{
				Logger.Info("Unable to instantiate " + weaponPrefab + " as GameObject");
				return;
			}

			WeaponPartGetter parts = weaponGameObject.GetComponent<WeaponPartGetter>();

			GetComponent<MeleeEffects>().slashEffectObject = parts.slashEffectObject;
			GetComponent<MeleeSystem>().weaponObject = weaponGameObject.transform;
			weaponGameObject.GetComponent<FollowTransform>().target = mountPoint;
			weaponGameObject.transform.parent = parent;

			MeleeWeapon weapon = weaponGameObject.GetComponent<MeleeWeapon>();
			weapon.causeGameObject = this.gameObject;
			// The wielder's own Entity is appended to the filter's specificEntitiesNot, and
			// Append's result is assigned back to the field.
			weapon.offensiveFilter.specificEntitiesNot = weapon.offensiveFilter.specificEntitiesNot.Append(GetComponent<Entities.Entity>());
		}
	}
}
