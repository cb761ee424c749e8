/*
 * Charges a mortar while the cast is held and launches pooled shells when the cast ends. CastBegin
 * records the start time and starts the charge sound, ContinuousCastProtected keeps the latest
 * aim, and CastEndProtected turns the hold time into a launch speed for Launch. Launch fires
 * Quantity shells, each in its own randomized direction at the same speed. It then swaps the
 * charge sound for a cast sound scaled by that speed. Explosions use the secondary tint and shell
 * bodies the primary tint.
 */
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Mortar
{
    public class Mortar : Spell
    {
        private new MortarData data;
        private ExplosionFactory explosionFactory;
        private Pool<MortarController> pool;

        /// <summary>
        /// Written at cast begin and read at cast end; each new cast overwrites them.
        /// </summary>
        private float startChargeTime;
        private Vector3 aimPosition;
        private Vector3 aimDirection;

        public Mortar
            (
                PropertyList pList, 
                bool isPrimary, 
                SpellGenerator childGenerator, 
                SpellDependencies dependencies, 
                MortarData data
            )
            :base(pList, isPrimary, childGenerator, dependencies, data)
        {
            this.data = data;
            // The pool is sized from quantity, cast interval and maximum hold time, and the same
            // size is given to the explosion factory.
            int poolSize = Pool<MortarController>.RecomendPoolSize(props.Quantity, props.TimeBetweenCasts, props.MaxContinuousCastTime);
            Color color = props.Tint.Secondary;
            explosionFactory = new ExplosionFactory(data.explosionData, color, props.Scale, poolSize, useExpensiveEffects);
            pool = new Pool<MortarController>(0.1f, true, "Mortar Spell");

            for (int i = 0; i < poolSize; i++)
            {
                pool.AddObject(CreateMortar(poolSize));
            }
        }

        protected override void DestroyProtected()
        {
            foreach (MortarController shot in pool)
            {
                shot.DestroySelf();
            }
            pool.Destroy();
            explosionFactory.Destroy();
        }

        protected override void CastBeginProtected(Vector3 position, Vector3 direction)
        {
            startChargeTime = Time.time;
            props.ChargeAudio.Play(positionMarker, false);
            continuousAudioStarted = true;
        }

        protected override void ContinuousCastProtected(Vector3 position, Vector3 direction)
        {
            aimPosition = position;
            aimDirection = direction;
        }

        protected override void CastEndProtected()
        {
            float chargeTime = Time.time - startChargeTime;
            // Speed grows linearly with hold time: 0.5 seconds at Velocity 20 and multiplier 2
            // gives 20.
            float velocity = chargeTime * props.Velocity * data.velocityMultiplier;
            // Launch uses the aim stored by the last continuous cast, not the arguments given to
            // CastBegin.
            Launch(aimPosition, aimDirection.normalized * velocity);
        }

        private void Launch(Vector3 position, Vector3 velocity)
        {
            Vector3 direction = velocity.normalized;
            float speed = velocity.magnitude;
            for (int i = 0; i < props.Quantity; i++)
            {
                GameObject shotObj = pool.LoadActiveObject(position, direction).gameObject;
                Vector3 shotDirection = direction.RandomizeDirection(props.Accuracy);
                shotObj.rigidbody.velocity = shotDirection * speed;
            }

            props.ChargeAudio.Stop();
            // Example: speed 20 at Velocity 20 gives full volume. Speed 2 gives 0.1, which is
            // raised to the 0.2 floor.
            props.CastAudio.VolumeMultiplier = Mathf.Clamp(speed / props.Velocity, 0.2f, 1f);
            props.CastAudio.Play(positionMarker, false);
        }

        private MortarController CreateMortar(int poolSize)
        {
            GameObject shotObj = data.prefab.CreateInstance();
            shotObj.renderer.material.SetColor("_Color", props.Tint.Primary);

            MortarController shot = shotObj.GetComponent<MortarController>();
            // Copies the asset flag onto each shell when the shell is built.
            shot.spawnOnBounces = data.spawnOnBounces;

            AutoSpellCast.MultiCastSequence seq = null;
            Spell child = null;
            if (IsFertile())
            {
                int bounces = props.RicochetCount;
                // The sequence has one cast per ricochet.
                seq = AutoSpellCast.MultiCastSequence.MakeStandardSequence(props.MaxContinuousCastTime / 5f, bounces);
                // Example: poolSize 6, TimeBetweenCasts 0.5 and 2 bounces give 3 / 2 / 1.5 = 1
                // second.
                child = GenerateChild((poolSize * props.TimeBetweenCasts) / bounces / 1.5f, props.MaxContinuousCastTime);
            }

            shot.Constructor(this, child, seq, props);
            shot.EFactory = explosionFactory;
            return shot;
        }
    }
}
