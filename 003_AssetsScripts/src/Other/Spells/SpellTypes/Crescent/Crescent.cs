/*
 * Fires pooled crescent shots whose curve side alternates between rapid casts. The constructor
 * sizes both the shot pool and the primary-tinted explosion factory from the data's poolSize, and
 * builds each shot through CreateShot. Each cast takes an inactive shot, picks its curve direction
 * from the time since the previous cast, and only then activates it.
 */
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Crescent
{
    public class Crescent : Spell
    {
        /// <summary>
        /// The new keyword hides an inherited data member; this field keeps the typed CrescentData.
        /// </summary>
        private new CrescentData data;
        private Pool<CrescentController> pool;

        private ExplosionFactory explosionFactory;

        /// <summary>
        /// Timing state shared across all casts of this spell instance; it drives the left/right
        /// alternation.
        /// </summary>
        private float sinceLastCast;
        private float lastCastTime;
        private bool curveRight;
        private const float curveDirResetTime = 1f;

        public Crescent
            (
                PropertyList pList, 
                bool isPrimary, 
                SpellGenerator childGenerator, 
                SpellDependencies dependencies, 
                CrescentData data
            )
            :base(pList, isPrimary, childGenerator, dependencies, data)
        {
            this.data = data;

            pool = new Pool<CrescentController>(0.1f, true, "Crescent Spell");
            Color color = props.Tint.Primary;
            explosionFactory = new ExplosionFactory(data.explosionData, color, props.Scale, data.poolSize, useExpensiveEffects);
            for (int i = 0; i < data.poolSize; i++)
            {
                pool.AddObject(CreateShot(data.prefab));
            }
        }

        protected override void CastBeginProtected(Vector3 position, Vector3 direction)
        {
            // The shot is taken inactive so that curveRight is set before it starts moving.
            CrescentController shot = pool.LoadInactiveObject(position, direction);

            sinceLastCast = Time.time - lastCastTime;
            lastCastTime = Time.time;
            // Example: casts at 5.0, 5.4 and 5.8 seconds curve right, left, right. A cast at 7.0,
            // 1.2 seconds later, resets to right.
            if (sinceLastCast > curveDirResetTime)
            {
                curveRight = true;
            }
            else
            {
                curveRight = !curveRight;
            }

            shot.curveRight = curveRight;
            pool.ActivateObject(shot);
        }

        protected override void DestroyProtected()
        {
            // Shots are destroyed before the pool and the factory they reference.
            foreach (CrescentController shot in pool)
            {
                shot.DestroySelf();
            }
            pool.Destroy();
            explosionFactory.Destroy();
        }

        private CrescentController CreateShot(GameObject prefab)
        {
            GameObject shotObj = prefab.CreateInstance();
            shotObj.renderer.material.SetColor("_Color", props.Tint.Primary);

            CrescentController shot = shotObj.GetComponent<CrescentController>();

            AutoSpellCast.MultiCastSequence seq = null;
            Spell child = null;
            if (this.IsFertile())
            {
                float timeBetweenCasts = props.MaxContinuousCastTime / 5f;
                int n = Mathf.RoundToInt(Mathf.Ceil(timeBetweenCasts / props.TimeBetweenCasts) * 1.5f);
                seq = AutoSpellCast.MultiCastSequence.MakeStandardSequence(timeBetweenCasts, n);
                // The child interval covers the whole pool: poolSize 5 at TimeBetweenCasts 0.3
                // gives 1.5 seconds.
                child = GenerateChild(data.poolSize * props.TimeBetweenCasts, props.MaxContinuousCastTime);
            }

            shot.Constructor(this, child, seq, props);
            shot.StrikeObserver = this;
            shot.LayerMask = dependencies.LayerMask;
            shot.EFactory = explosionFactory;
            return shot;
        }
    }
}
