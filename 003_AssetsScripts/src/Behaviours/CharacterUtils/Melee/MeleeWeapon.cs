/*
 * Turns the weapon's collider contacts into damage events. While an attack is active, Update reads
 * MeleeCollider collisions each frame and raises a MeleeStrikeEvent for every new qualifying
 * hitbox. StartAttack and EndAttack, called by MeleeSystem, bound the active period, and each
 * start clears the record of what was already struck.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.HorseTag;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
	[MonoDoc("Core script of a melee weapon. Manages collision and events")]
	[RequireComponent(typeof(MeleeCollider))]
	public class MeleeWeapon : MonoBehaviour
	{
		[Tooltip("The gameObject that 'causes' these melee attacks. Should normally be the character that executes melee attacks.")]
		public GameObject causeGameObject;
		public int damage;
		[Tooltip("Defines what entities can be hit")]
		public EntityFilter offensiveFilter;
		public DamageType damageType;

		private MeleeSummoner summoner;
		private MeleeCollider meleeCollider;
		private bool attacking;
        private bool completedInitialUpdate;
		/// <summary>
		/// Hitboxes struck since the last StartAttack; each one is struck at most once per attack.
		/// </summary>
		private List<EntityHitBox> hitThisAttack;

		void Start()
		{
			hitThisAttack = new List<EntityHitBox>();
			meleeCollider = GetComponent<MeleeCollider>();
			summoner = GetComponent<MeleeSummoner> ();
		}

		void Update()
		{
			if (!attacking)
			{
				return;
			}

            // The first Update after StartAttack only clears this flag, so collisions are first
            // read one frame after UpdatePositions refreshed the collider.
            if (completedInitialUpdate)
		    {
                completedInitialUpdate = false;
                return;
		    }

			List<MeleeCollision> collisions = meleeCollider.GetCollisions();

			foreach (MeleeCollision col in collisions)
			{
                EntityHitBox hitbox = col.Hit.collider.GetComponent<EntityHitBox>();

			    // Contacts without an EntityHitBox, tagged NEVER_STRIKE, or outside
			    // offensiveFilter are skipped without being recorded.
			    if (hitbox == null)
                {
                    continue;
				}

				if (HorseTagManager.ObjectHasTag(hitbox.gameObject, HorseTagEnum.NEVER_STRIKE))
				{
					continue;
				}

                if (!hitbox.MatchesFilter(offensiveFilter))
                {
                    continue;
                }

                if (hitThisAttack.Contains(hitbox))
                {
                    // This entity was hit former in this attack. Can't strike twice.
                    continue;
                }

                hitThisAttack.Add(hitbox);

                // causeGameObject, not the weapon, is reported as the source; the point and
                // direction come from the collision.
                StrikeInfo strikeInfo = new StrikeInfo(
                    causeGameObject,
                    offensiveFilter,
                    damage,
                    col.Hit.point,
                    col.Direction,
                    damageType
                    );

                MeleeStrikeEvent strikeEvent = new MeleeStrikeEvent(hitbox, strikeInfo);
                EventManager.Trigger(strikeEvent, gameObject);
			}
		}

		public void StartAttack()
		{
            hitThisAttack.Clear();
			meleeCollider.UpdatePositions();
			attacking = true;
			completedInitialUpdate = true;

			// Unity's bool conversion treats a missing MeleeSummoner as false, so the summoner is
			// optional.
			if (summoner)
				summoner.UseSword ();
		}

		public void EndAttack()
		{
			attacking = false;
		}
	}
}
