using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Entities {
    /// <summary>
    /// When an EntityHitBox is hit, an Entity component can check it. This is the only way to strike an Entity
    /// </summary>
    [RequireComponent (typeof(Collider))]
    [MonoDoc ("When an EntityHitBox is hit, an Entity component can check it. This is the only way to strike an Entity")]
    public class EntityHitBox : MonoBehaviour {

        private Entity entity;

        /// <summary>
        /// Gets the Entity gameobject
        /// </summary>
        public Transform Body {
            // Returns the Entity's own transform, not baseObject's.
            get {
                if (entity == null) {
                    Debug.LogWarning("Entity was not set yet", gameObject);
                    return null;
                }
                return entity.transform;
            }
        }

        private void Start() {
            // Only the host processes strikes. Other peers receive damage through ENTITY_DAMAGE
            // messages.
            enabled = TNManager.isHosting;
        }

        /// <summary>
        /// Called once from the owning Entity's Start. A second call logs an error but still
        /// replaces the entity.
        /// </summary>
        public void SetEntity(Entity setEntity) {
            if (entity != null) {
                Logger.Error("Entity already set!");
            }
            entity = setEntity;
        }

        public void Strike(StrikeInfo info) {
            if (!enabled) {
                return;
            }
            // Damage applies the strike's entity filter and then the damage-type filter.
            entity.Damage(info);
        }

        /// <summary>
        /// Checks if the allowed team types and allows the team object reference is this object's entity component
        /// </summary>
        /// <param name="filter">EntityFilter</param>
        public bool MatchesFilter(EntityFilter filter) {
            // entity is null until the owning Entity's Start has run.
            return filter.Matches(entity);
        }
    }
}
