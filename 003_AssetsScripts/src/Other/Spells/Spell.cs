/*
 * Base class for spells. It runs the cast lifecycle (begin, continuous, end), limits the caster's
 * aim and movement while a primary spell is casting, applies damage to hit boxes and generates
 * child spells. Subclasses hook in through the Protected virtuals, which the public methods call
 * after the position marker, counters and effects are updated. SpellGenerator builds spells of one
 * type from a property list plus overrides and hands each spell its own child generator, so a
 * spell can spawn the next level. It also records every spell it made so they can be destroyed
 * together.
 */
namespace Assets.Scripts.Other.Spells {
    using Assets.Scripts.Behaviours.Entities;
    using Assets.Scripts.Other.Spells.Definition;
    using Assets.Scripts.Other.Spells.Property;
    using Assets.Scripts.Other.Spells.Property.PropertyTypes;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// The highest level abstraction of all spells.
    /// </summary>
    public abstract class Spell : StrikeObserver, Utilities.Pool.Poolable
    {
        /// <summary>
        /// Only primary spells start with expensive effects enabled.
        /// </summary>
        protected bool useExpensiveEffects = false;

        /// <summary>
        /// Makes continuous audio start at most once per cast; CastEnd resets it.
        /// </summary>
        protected bool continuousAudioStarted = false;

        /// <summary>
        /// Counts CastBegin calls not yet matched by CastEnd; ContinuousCast and CastEnd return
        /// early while it is zero or less.
        /// </summary>
        private int castBegins = 0;
        /// <summary>
        /// Time.time of the last strike that landed through ContinuousStrike; this one timer is
        /// shared by all victims.
        /// </summary>
        private float timeOfLastStrike = 0f;

        private bool physicalEffectsEnabled = false;
        private bool isCasting = false;

        protected SpellDependencies dependencies;
        private bool isPrimary;

        /// <summary>
        /// The spell should have an object reference for child spells to position themselves at. This GameObject functions well as a positional reference.
        /// </summary>
        protected GameObject positionMarker;

        private SpellGenerator childGenerator;
        /// <summary>
        /// The last aim direction, used to rate-limit turning while physical effects are on.
        /// </summary>
        private Vector3 previousDirection;


        private PropertyList propertyList;
        protected FastAccessPropertyList props;
        protected SpellTypes.ElementData elementData;

        public Spell(PropertyList propertyList, bool isPrimary, SpellGenerator childGenerator, SpellDependencies dependencies, SpellTypes.ElementData elementData)
        {
            this.propertyList = propertyList;
            this.isPrimary = isPrimary;
            this.childGenerator = childGenerator;
            this.dependencies = dependencies;
            this.elementData = elementData;

            props = new FastAccessPropertyList(propertyList);

            useExpensiveEffects = isPrimary;

            timeOfLastStrike = 0f;
            isCasting = false;

            // Each spell creates its own marker under a shared parent; Destroy removes it.
            positionMarker = new GameObject("Spell Position Marker");
            positionMarker.transform.parent = Behaviours.Application.GlobalParent.GetSubParent("Spell Position Markers");
        }

        public void CastBegin(Vector3 position, Vector3 direction)
        {
            positionMarker.transform.position = position;

            castBegins++;

            // Runs before CastBeginProtected, so a subclass can undo it there, as Beam does during
            // charging.
            StartPhysicalEffects();

            previousDirection = direction;

            isCasting = true;

            CastBeginProtected(position, direction);
        }

        public void ContinuousCast(Vector3 position, Vector3 direction)
        {
            if (castBegins <= 0) return; //can't be continuous cast unless we got a cast begin first

            positionMarker.transform.position = position;

            // Continuous audio waits until the cast audio has finished, then starts once.
            if(!continuousAudioStarted && !props.CastAudio.IsPlaying())
            {
                props.ContinuousAudio.Play(positionMarker, false);
                continuousAudioStarted = true;
            }

            if(physicalEffectsEnabled)
            {
                // MoveTowards limits the change per frame; with AimMaxDifference 2 and deltaTime
                // 0.02 the direction moves at most 0.04 before it is renormalized.
                direction = Vector3.MoveTowards(previousDirection, direction, dependencies.PhysicalEffects.AimMaxDifference * Time.deltaTime);
                direction.Normalize();
            }

            previousDirection = direction;

            ContinuousCastProtected(position, direction);
        }

        public void CastEnd()
        {
            if (castBegins <= 0) return; //can't end the cast unless we started it

            castBegins--;

            EndPhysicalEffects();

            // The flag reset lets the next cast start continuous audio again.
            props.ContinuousAudio.Stop();
            continuousAudioStarted = false;

            isCasting = false;

            CastEndProtected();
        }

        public void Update(Vector3 position, Vector3 direction)
        {
            UpdateProtected(position, direction);
        }

        public void LateUpdate()
        {
            LateUpdateProtected();
        }

        public void Destroy()
        {
            // Child spells are destroyed first, then the subclass cleanup runs, then the property
            // list and the marker are released.
            if (childGenerator != null)
            {
                childGenerator.DestroyGeneratedSpells();
            }
            DestroyProtected();
            propertyList.Destroy();
            UnityEngine.Object.Destroy(positionMarker);
        }

        public string GetName()
        {
            return GetType().Name;
        }

        protected virtual void CastBeginProtected(Vector3 position, Vector3 direction){ }

        protected abstract void DestroyProtected();

        protected virtual void ContinuousCastProtected(Vector3 position, Vector3 direction) { }

        protected virtual void CastEndProtected() { }

        protected virtual void UpdateProtected(Vector3 position, Vector3 direction) { }

        protected virtual void LateUpdateProtected() { }

        /// <summary>
        /// Gives the child generator default overrides only when no override of that name exists
        /// yet, so values from the first call persist. Returns null when there is no child
        /// generator; the generated child is always non-primary.
        /// </summary>
        protected Spell GenerateChild(float newTimeBetweenCasts, float newMaxContinuousCastTime)
        {
            if (childGenerator == null) return null;

            if (!childGenerator.HasOverride(PropertyName.TIME_BETWEEN_CASTS))
            {
                PropertyData timeBetweenCastsData = new PropertyData
                {
                    propertyName = PropertyName.TIME_BETWEEN_CASTS,

                    numericConvergingData = new NumericConvergingData
                    {
                        value = newTimeBetweenCasts,
                        damp = 0.7f
                    }
                };

                childGenerator.AddOverride(new NumericConverging(timeBetweenCastsData));
            }

            if (!childGenerator.HasOverride(PropertyName.MAX_CONTINUOUS_CAST_TIME))
            {
                PropertyData maxCastTimeData = new PropertyData
                {
                    propertyName = PropertyName.MAX_CONTINUOUS_CAST_TIME,

                    numericAveragingData = new NumericAveragingData
                    {
                        value = newMaxContinuousCastTime
                    }
                };

                childGenerator.AddOverride(new NumericAveraging(maxCastTimeData));
            }

            Spell child = childGenerator.GenerateSpell(false);

            return child;
        }

        /// <summary>
        /// Use this to check if the spell has any way of generating a child spell. This does not check if it _can_ generate a child spell.
        /// </summary>
        protected bool IsFertile()
        {
            return childGenerator != null;
        }

        protected void StartPhysicalEffects()
        {
            // Only primary spells touch the caster's PhysicalEffects; for others
            // physicalEffectsEnabled stays false, so ContinuousCast does not rate-limit their aim.
            if (!isPrimary) return;

            physicalEffectsEnabled = true;

            dependencies.PhysicalEffects.AimMaxDifference = props.MaxCastingAimSpeed;
            dependencies.PhysicalEffects.VelocityMultiplier = props.CastingMoveSpeedMultiplier;
            dependencies.PhysicalEffects.RotationSpeedMultiplier = props.CastingRotateSpeedMultiplier;
        }

        protected void EndPhysicalEffects()
        {
            if (!isPrimary) return;

            physicalEffectsEnabled = false;

            // Infinity removes the aim limit, and multipliers of 1 restore normal movement and
            // rotation.
            dependencies.PhysicalEffects.AimMaxDifference = float.PositiveInfinity;
            dependencies.PhysicalEffects.VelocityMultiplier = 1f;
            dependencies.PhysicalEffects.RotationSpeedMultiplier = 1f;
        }

        /// <summary>
        /// A null collider and a collider without an EntityHitBox both count as strikeable; the
        /// NEVER_STRIKE tag blocks a strike, and otherwise the entity filter decides.
        /// </summary>
        public bool CanStrike(Collider victim)
        {
            if (victim == null || victim.gameObject == null)
                return true;

            if (Utilities.HorseTag.HorseTagManager.ObjectHasTag(victim.gameObject, Utilities.HorseTag.HorseTagEnum.NEVER_STRIKE))
                return false;

            EntityHitBox hitBox = victim.gameObject.GetComponent<EntityHitBox>();
            if (hitBox == null) return true;
            
            return hitBox.MatchesFilter(dependencies.EntityFilter);
        }

        public void SingleStrike(Vector3 position, Vector3 direction, Collider victim, float damageMultiplier)
        {
            // The camera shakes for every strike, even when nothing is hit.
            dependencies.CameraShake.Shake(position, props.CameraShake);

            if (victim == null)
                return;

            EntityHitBox hitBox = victim.gameObject.GetComponent<EntityHitBox>();
            if (hitBox == null)
                return;

            // Example: Damage 10 with multiplier 1.26 gives 12.6, which rounds to 13.
            int damage = Mathf.RoundToInt(props.Damage * damageMultiplier);
            hitBox.Strike(new Entities.StrikeInfo(dependencies.PhysicalEffects.gameObject, dependencies.EntityFilter, damage, position, direction, elementData.damageType));
        }

        public void ContinuousStrike(Vector3 position, Vector3 direction, Collider victim, float damageMultiplier)
        {
            // Strictly greater, so with a TimeBetweenStrikes of 0.25 a strike called every frame
            // lands at most once per 0.25 seconds.
            if (Time.time - timeOfLastStrike > props.TimeBetweenStrikes)
            {
                SingleStrike(position, direction, victim, damageMultiplier);
                timeOfLastStrike = Time.time;
            }
        }

        /// <summary>
        /// For the pool, Activate and Deactivate do nothing, IsActive reports isCasting, and
        /// GetTransform returns null.
        /// </summary>
        public void Activate()
        {
            // Ignore
        }

        public bool IsActive()
        {
            return isCasting;
        }

        public Transform GetTransform()
        {
            return null;
        }

        public void Deactivate()
        {
            // Ignore
        }

        public FastAccessPropertyList GetProperties()
        {
            return props;
        }
    }

    /// <summary>
    /// Bundles the caster-side services a spell uses: entity filter, physical effects, camera shake
    /// and raycast layer mask.
    /// </summary>
    public class SpellDependencies
    {
        public SpellDependencies(Serializable.TeamDamage.EntityFilter filter, Behaviours.CharacterUtils.Transformation.PhysicalEffects physicalEffects, Behaviours.CharacterUtils.Effects.HornEffects hornEffects, Behaviours.Camera.CameraShake cameraShake, LayerMask layerMask)
        {
            EntityFilter = filter;
            PhysicalEffects = physicalEffects;
            CameraShake = cameraShake;

            LayerMask = layerMask;
        }

        public Serializable.TeamDamage.EntityFilter EntityFilter
        {
            get; private set;
        }

        public Behaviours.CharacterUtils.Transformation.PhysicalEffects PhysicalEffects
        {
            get; private set;
        }

        public Behaviours.Camera.CameraShake CameraShake
        {
            get; private set;
        }

        public LayerMask LayerMask
        {
            get; private set;
        }
    }

    /// <summary>
    /// Builds spells of one type and records each one so DestroyGeneratedSpells can destroy them
    /// all.
    /// </summary>
    public class SpellGenerator
    {
        private System.Type spellType;
        private SpellTypes.ElementData data;
        private PropertyList properties;
        private SpellDependencies dependencies;

        private SpellGenerator child;

        /// <summary>
        /// Holds overrides by instance; HasOverride searches by property name so callers can avoid
        /// adding a second one.
        /// </summary>
        private HashSet<PropertyType> overrides;
        private List<Spell> generatedSpells;

        public SpellGenerator(System.Type spellType, PropertyList properties, SpellDependencies dependencies, SpellTypes.ElementData data)
        {
            this.spellType = spellType;
            this.data = data;
            this.properties = properties;
            this.dependencies = dependencies;

            overrides = new HashSet<PropertyType>();
            generatedSpells = new List<Spell>();
        }

        public Spell GenerateSpell(bool isPrimary)
        {
            PropertyList overridenProperties = GetOverridenProperties();

            // The spell receives this generator's child, not this generator, which gives each
            // level the next level's generator.
            Spell spell = SpellTypes.SpellFactory.Create(spellType, overridenProperties, isPrimary, child, dependencies, data);

            generatedSpells.Add(spell);

            return spell;
        }

        public void DestroyGeneratedSpells()
        {
            foreach(Spell spell in generatedSpells)
            {
                spell.Destroy();
            }
        }

        public void SetChild(SpellGenerator childGenerator)
        {
            // Only warns; the existing child is still replaced.
            if (child != null)
            {
                Debug.LogWarning("Setting a child to a spell generator that already has a child");
            }

            child = childGenerator;
        }

        public void AddOverride(PropertyType property)
        {
            overrides.Add(property);
        }

        public bool HasOverride(PropertyName property)
        {
            return overrides.Any(pt => pt.PropertyName == property);
        }

        private PropertyList GetOverridenProperties()
        {
            // Overrides are applied to a new PropertyList built from the base list, not to the
            // properties field.
            PropertyList overridenProperties = new PropertyList(properties);
            foreach (PropertyType propertyType in overrides)
            {
                overridenProperties.Replace(propertyType);
            }
            return overridenProperties;
        }
    }
}
