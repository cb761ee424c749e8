/*
 * Gives an object health that strikes reduce, raising Damaged and Killed through the EventManager
 * and the serialized UnityEvents. Damage checks the strike's entity filter, then DirectDamage
 * checks the damage-type filter and invincibility before subtracting. A surviving entity gets a
 * short invincibility window. On Start it binds its child hit boxes and, in a network channel with
 * a TNObject, records itself in a static map by network id so references can be written to and
 * read from binary streams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Other.Utilities.Pool;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;
using TNet;

namespace Assets.Scripts.Behaviours.Entities {
    /// <summary>
    /// This component gives objects health and allows them to be damaged and killed.
    /// </summary>
    [MonoDoc ("This component gives objects health and allows them to be damaged and killed.")]
    public class Entity : MonoBehaviour, Poolable {

        private uint networkUniqueId;
        /// <summary>
        /// Set when the entity has no network id, either because it is outside a channel or has no
        /// TNObject. Serializing a reference then logs an error but still writes the unset id
        /// field.
        /// </summary>
        private bool noUID;
        
        /// <summary>
        /// Will never be damaged
        /// </summary>
        [Tooltip("Will never be damaged")]
        public bool invincible;

        /// <summary>
        /// Live invincible, but the Damaged event will will still be called
        /// </summary>
        [Tooltip("Live invincible, but the Damaged event will will still be called")]
        public bool constantHealth;

        /// <summary>
        /// If the entity is struck, it will be invincible for this amount of time
        /// </summary>
        [Tooltip("If the entity is struck, it will be invincible for this amount of time")]
        public float invincibilityAfterStruck = 0.5f;

        /// <summary>
        /// Maximum and starting health
        /// </summary>
        [Tooltip("Maximum and starting health")]
        public int maxHealth;
        /// <summary>
        /// Current health. It can drop below zero, because damage is subtracted without clamping.
        /// </summary>
        private int health;

        /// <summary>
        /// Team this entity will act as when being struck
        /// </summary>
        [Tooltip("Team this entity will act as when being struck")]
        public EntityTeam[] deffensiveTeams;

        public DamageTypeFilter damageFilter;

        public RandomAudioClipPlayer onStrikeAudio;

        /// <summary>
        /// If this is the child of a 'holder' object, the holder should be placed here
        /// </summary>
        [Tooltip("If this is the child of a 'holder' object, the holder should be placed here")]
        public GameObject baseObject;

        /// <summary>
        /// When an entity is damaged or killed, events can be watched without using the EventManager
        /// </summary>
        public EntityEvents events;


        protected void Awake() {
            SetToMaxHealth();
            if (baseObject == null) {
                baseObject = gameObject;
            }
        }

        public void SetToMaxHealth() {
            health = maxHealth;
        }

        /// <summary>
        /// Shared by all entities so DeSerializeReference can map a network id back to its entity.
        /// Entries are added in Start.
        /// </summary>
        private static Dictionary<uint, Entity> entityReferences = new Dictionary<uint, Entity>();

        private void Start() {
            foreach (var hitbox in GetComponentsInChildren<EntityHitBox>()) {
                // Each child hit box forwards its strikes to this entity. SetEntity logs an error
                // if a box already has one.
                hitbox.SetEntity(this);
            }

            if (!TNManager.isInChannel) {
                noUID = true;
            }
            else {
                var tno = GetComponent<TNObject>();

                if (tno == null) {
                    noUID = true;
                }
                else {
                    networkUniqueId = tno.uid;
                    entityReferences[networkUniqueId] = this;
                }
            }
        }

        public void Heal(int amount) {
            // Caps the heal at full health. For example, health 80, max 100 and a heal of 50
            // becomes 20, and Healed carries the applied amount and the new health.
            if (health + amount > maxHealth) {
                amount = maxHealth - health;
            }

            health += amount;
            EventManager.Trigger(new Healed(amount, health), this);
        }

        public void Damage(StrikeInfo info) {
            if (info == null) {
                return;
            }
            // The strike's entity filter decides whether this entity is a valid target. KillSelf
            // bypasses this check by calling DirectDamage directly.
            if (!info.Filter.Matches(this)) {
                return;
            }

            DirectDamage(info);
        }

        public void KillSelf() {
            var filter = new EntityFilter();
            filter.specificEntities = new[] { this };
            // A strike of maxHealth with the default damage type, aimed only at this entity. It
            // kills from full health only if the damage filter accepts the default type and the
            // entity is not invincible.
            var killInfo = new StrikeInfo(gameObject, filter, maxHealth, transform.position, Vector3.up, DamageType.GetDefaultType());
            DirectDamage(killInfo);
        }

        public void DirectDamage(StrikeInfo info) {

            if (!enabled) {
                return;
            }

            if (!damageFilter.Matches(info.DamageType)) {
                return;
            }
            if (!invincible) {
                health -= info.Damage;

                EventManager.Trigger(new Damaged(this, info, health), this);
                
                events.damagedEvents.Invoke(info);

                if (onStrikeAudio != null) {
                    onStrikeAudio.Play();
                }

                // Killed fires only on the strike that takes health from above zero to zero or
                // below, so later hits on a dead entity raise Damaged but not Killed. For example,
                // health 10 hit for 15 gives -5, and 10 before the hit means this strike kills.
                if (health <= 0 && health + info.Damage > 0) {
                    EventManager.Trigger(new Killed(this), this);
                    events.killedEvents.Invoke(info);
                }
                else if (health > 0) {
                    // Survivors become invincible for invincibilityAfterStruck seconds through the
                    // coroutine.
                    StartCoroutine(InvincibilityAfterStruck());
                }
            }
            else if (constantHealth) {
                // constantHealth only matters while invincible: the strike is reported through
                // Damaged and damagedEvents with health unchanged.
                EventManager.Trigger(new Damaged(this, info, health), this);

                events.damagedEvents.Invoke(info);
            }
        }

        /// <summary>
        /// Marks that invincible was set by the post-strike window rather than in the inspector, so
        /// OnEnable clears only that case.
        /// </summary>
        private bool struckInvincible;

        private IEnumerator InvincibilityAfterStruck() {
            invincible = struckInvincible = true;
            yield return new WaitForSeconds(invincibilityAfterStruck);
            invincible = struckInvincible = false;
        }

        private void OnEnable() {
            // Deactivating stopped InvincibilityAfterStruck before it could end the invincibility
            if (struckInvincible) {
                invincible = struckInvincible = false;
            }
        }

        public void Deactivate() {
            health = 0;
            // Health is zeroed so the inactive entity reads as dead until Activate restores full
            // health.
            baseObject.SetActive(false);
        }

        public void Activate() {
            SetToMaxHealth();
            baseObject.SetActive(true);
        }

        public bool IsActive() {
            return baseObject.activeInHierarchy;
        }

        public Transform GetTransform() {
            return baseObject.transform;
        }

        public void SerializeReference(BinaryWriter writer) {
            if (noUID) {
                Logger.Error("Cannot serialize reference, no unique ID. " + name + " Must have  TNObject");
            }
            // Readers must use DeSerializeReference, which reads the same unsigned 32-bit id.
            writer.Write(networkUniqueId);
        }

        public static Entity DeSerializeReference(BinaryReader reader) {
            var uid = reader.ReadUInt32();
            Entity result;
            // An unknown id leaves result null; the error is logged and null is returned to the
            // caller.
            entityReferences.TryGetValue(uid, out result);
            if (result == null) {
                Logger.Error("Unable to find Entity reference to network unique id: " + uid);
            }
            return result;
        }
    }

    [Serializable]
    public class EntityEvents {
        public EntityEvent damagedEvents;
        public EntityEvent killedEvents;
    }

    [Serializable]
    public class EntityEvent : UnityEngine.Events.UnityEvent<StrikeInfo> { }
}
