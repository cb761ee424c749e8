/*
 * Fires its GameObject event when something collides with this object or enters its trigger volume
 * and passes the entity filter. CheckTarget first tests an EntityHitBox on the contacted object,
 * and only if there is none or it fails the filter does it fall back to an Entity, so a failing
 * hit box can still be accepted through its entity. Both lookups check only the contacted
 * GameObject itself, not its parents.
 */
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    /// <summary>
    /// A trigger for an object that contains an entity.
    /// </summary>
    [MonoDoc("Calls events when a collider with an EntityHitBox that matches the filter collides")]
    public class EntityColliderTrigger : InteractionEvent
    {
        public EntityFilter filter;

        public EntityTriggerUnityEventGO eventsGameObject;

        private void OnCollisionEnter(Collision collision)
        {
            CheckTarget(collision.gameObject);
        }

        private void OnTriggerEnter(Collider collision)
        {
            CheckTarget(collision.gameObject);
        }

        protected void CheckTarget(GameObject target)
        {
            var box = target.GetComponent<EntityHitBox>();
            if (box && box.MatchesFilter(filter))
            {
                InvokeEvent(() => eventsGameObject.Invoke(target));
            }
            else
            {
                var ent = target.GetComponent<Entity>();

                if (ent && filter.Matches(ent))
                    InvokeEvent(() => eventsGameObject.Invoke(target));
            }
        }

        private void OnDrawGizmosSelected()
        {
            eventsGameObject.DrawLinks(transform,Color.blue);
        }
    }

    [System.Serializable]
    public class EntityTriggerUnityEventGO : UnityEvent<GameObject>
    {
    }
}
