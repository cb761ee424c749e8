/*
 * Deals fixed damage to whatever it is triggered with, built from this object's position, forward
 * direction, filter and damage type. The GameObject overload prefers an EntityHitBox, falls back
 * to an Entity, and logs an error if neither is present. The Transform overload forwards to the
 * GameObject overload, while the Entity and hitbox overloads skip the lookup.
 */
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Serializable.TeamDamage;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Logging;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [MonoDoc("Damages any object with an EntityHitBox or Entity on it")]
    public class DamageAction : InteractionEvent
    {
        public int damage;
        public EntityFilter filter;
        public DamageType damageType;

        public void Trigger(Transform target)
        {
            Trigger(target.gameObject);
        }

        public void Trigger(GameObject target)
        {
            InvokeEvent(() =>
            {
                var hitbox = target.GetComponent<EntityHitBox>();
                // The hitbox is checked first, so an object with both components is struck through
                // the hitbox.
                if (hitbox)
                {
                    hitbox.Strike(MakeInfo());
                    return;
                }
                Entity entity = target.GetComponent<Entity>();
                if (entity)
                {
                    entity.DirectDamage(MakeInfo());
                    return;
                }
                Logger.Error("Can't damage " + target);
            });
        }

        public void Trigger(Entity target)
        {
            InvokeEvent(() =>
            {
                target.DirectDamage(MakeInfo());
            });
        }

        public void Trigger(EntityHitBox hitbox)
        {
            InvokeEvent(() =>
            {
                hitbox.Strike(MakeInfo());
            });
        }

        StrikeInfo MakeInfo()
        {
            // Built on each call, so position and direction are taken when the action runs.
            return new StrikeInfo(gameObject, filter, damage, transform.position, transform.forward, damageType);
        }
    }
}
