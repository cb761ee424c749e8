/*
 * Fires pooled projectiles, several per cast, each in its own accuracy-randomized direction. The
 * constructor sizes the pool from quantity, cast interval and flight time, creates a
 * secondary-tinted explosion factory, and builds the shots through CreateShot. CreateShot tints
 * the body with the primary color and adjusts the trail, particles and lights. It then wires the
 * controller to this spell, an optional child, the layer mask and the factory.
 */
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Other.Colors;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Projectile
{
    public class Projectile : Spell
    {
        private new ProjectileData data;

        private ExplosionFactory explosionFactory;
        private Pool<ProjectileController> pool;

        public Projectile
            (
                PropertyList pList, 
                bool isPrimary, 
                SpellGenerator childGenerator, 
                SpellDependencies dependencies, 
                ProjectileData data
            )
            :base(pList, isPrimary, childGenerator, dependencies, data)
        {
            this.data = data;
            // Range / Velocity is the flight time, e.g. 30 / 15 = 2 seconds.
            int poolSize = Pool<ProjectileController>.RecomendPoolSize(props.Quantity, props.TimeBetweenCasts, props.Range / props.Velocity);
            Color color = props.Tint.Secondary;
            explosionFactory = new ExplosionFactory(data.explosionData, color, props.Scale, poolSize, useExpensiveEffects);
            pool = new Pool<ProjectileController>(0.1f, true, "Projectile Spell");

            for (int i = 0; i < poolSize; i++)
            {
                pool.AddObject(CreateShot(poolSize));
            }
        }

        protected override void DestroyProtected()
        {
            foreach (ProjectileController shot in pool)
            {
                shot.DestroySelf();
            }
            pool.Destroy();
            explosionFactory.Destroy();
        }

        protected override void CastBeginProtected(Vector3 source, Vector3 direction)
        {
            props.CastAudio.Play(positionMarker, false);
            // Quantity is rounded, so 2.5 gives 2 and 2.6 gives 3.
            int quantity = Mathf.RoundToInt(props.Quantity);
            for (int i = 0; i < quantity; i++)
            {
                // Each shot draws its own randomized direction, so multi-shot casts spread out.
                pool.LoadActiveObject(source, direction.RandomizeDirection(props.Accuracy));
            }
        }

        private ProjectileController CreateShot(int poolSize)
        {
            GameObject shotObj = data.shotPrefab.CreateInstance();
            shotObj.renderer.material.SetColor("_Color", props.Tint.Primary);
            ConfigureTrail(shotObj);
            ConfigureParticles(shotObj);
            ConfigureLight(shotObj);

            ProjectileController shot = shotObj.GetComponent<ProjectileController>();
            // Copied from the asset so that each shot carries the configured child chance.
            shot.childSpawnChance = data.childSpawnChance;
            AutoSpellCast.MultiCastSequence seq = null;
            Spell child = null;
            if (this.IsFertile())
            {
                float timeBetweenCasts = props.MaxContinuousCastTime / 5f;
                // Example: MaxContinuousCastTime 1 gives 0.2. With TimeBetweenCasts 0.15, the
                // ratio 1.33 rounds up to 2, and times 1.5 gives 3.
                int n = Mathf.RoundToInt(Mathf.Ceil(timeBetweenCasts / props.TimeBetweenCasts) * 1.5f);
                seq = AutoSpellCast.MultiCastSequence.MakeStandardSequence(timeBetweenCasts, n);
                // The child interval spans the whole pool: poolSize 8 at TimeBetweenCasts 0.25
                // gives 2 seconds.
                child = GenerateChild(poolSize * props.TimeBetweenCasts, props.MaxContinuousCastTime);
            }

            shot.Constructor(this, child, seq, props);
            shot.layerMask = dependencies.LayerMask;
            shot.EFactory = explosionFactory;
            return shot;
        }

        private void ConfigureTrail(GameObject shot)
        {
            Color color = props.Tint.Secondary;
            TrailRenderer trail = shot.GetComponentInChildren<TrailRenderer>();
            // Multiplies the prefab's own width, so a Scale of 2 doubles it.
            trail.startWidth *= props.Scale;
            trail.renderer.material.SetColor("_Color", color);
        }

        private void ConfigureParticles(GameObject shot)
        {
            ParticleSystem particles = shot.GetComponentInChildren<ParticleSystem>();
            // Prefabs without particles are skipped.
            if (particles)
            {
                particles.startColor = props.Tint.Secondary;
            }
        }

        private void ConfigureLight(GameObject shot)
        {
            // Cheap mode turns off every light in the shot and leaves the lens flare unchanged.
            if (!useExpensiveEffects)
            {
                foreach (Light l in shot.GetComponentsInChildren<Light>())
                {
                    l.enabled = false;
                }
                return;
            }
            // Only the first flare and the first light found are recolored.
            LensFlare flare = shot.GetComponentInChildren<LensFlare>();
            Light light = shot.GetComponentInChildren<Light>();

            // Both use the primary tint passed through ColorTools.ChangeLightness with 0.3.
            Color lightColor = ColorTools.ChangeLightness(props.Tint.Primary, 0.3f);
            if (flare)
            {
                flare.color = lightColor;
            }
            if (light)
            {
                light.color = lightColor;
            }
        }
    }
}
