/*
 * Creates a fixed set of ten pooled Blink shots at construction and hands one out per cast. The
 * constructor builds an explosion factory tinted with the primary color, then fills the pool
 * through CreateShot. CreateShot instantiates the prefab, tints it and wires it to this spell, an
 * optional child spell, the layer mask and the shared explosion factory. Teardown destroys each
 * shot, then the pool, then the factory.
 */
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Blink
{
    public class Blink : Spell
    {
        private Pool<BlinkController> pool;
        private ExplosionFactory explosionFactory;

        /// <summary>
        /// Fixed shot count. It also sizes the explosion factory, so both pools hold the same
        /// number.
        /// </summary>
        private int poolSize = 10;

        public Blink
            (
                PropertyList pList, 
                bool isPrimary, 
                SpellGenerator childGenerator, 
                SpellDependencies dependencies, 
                BlinkData data
            )
            :base(pList, isPrimary, childGenerator, dependencies, data)
        {
            pool = new Pool<BlinkController>(0.1f, true, "Blink Spell");
            Color color = props.Tint.Primary;
            explosionFactory = new ExplosionFactory(data.explosionData, color, props.Scale, poolSize, useExpensiveEffects);

            for (int i = 0; i < poolSize; i++)
            {
                pool.AddObject(CreateShot(data.prefab));
            }
        }

        protected override void CastBeginProtected(Vector3 position, Vector3 direction)
        {
            // Activates the next pooled shot at the cast position and direction; nothing else is
            // configured per cast.
            pool.LoadActiveObject(position, direction);
        }

        protected override void DestroyProtected()
        {            
            foreach (BlinkController shot in pool)
            {
                shot.DestroySelf();
            }
            pool.Destroy();
            explosionFactory.Destroy();
        }

        private BlinkController CreateShot(GameObject prefab)
        {
            GameObject shotObj = prefab.CreateInstance();
            shotObj.renderer.material.SetColor("_Color", props.Tint.Primary);

            BlinkController shot = shotObj.GetComponent<BlinkController>();

            AutoSpellCast.MultiCastSequence seq = null;
            Spell child = null;
            if (this.IsFertile())
            {
                float timeBetweenCasts = props.MaxContinuousCastTime / 5f;
                // Example: MaxContinuousCastTime 1 gives timeBetweenCasts 0.2. With
                // TimeBetweenCasts 0.15, the ratio 1.33 rounds up to 2, and times 1.5 gives a
                // sequence of n = 3 casts.
                int n = Mathf.RoundToInt(Mathf.Ceil(timeBetweenCasts / props.TimeBetweenCasts) * 1.5f);
                seq = AutoSpellCast.MultiCastSequence.MakeStandardSequence(timeBetweenCasts, n);
                // The child's cast interval spans the whole pool: ten shots at TimeBetweenCasts
                // 0.2 give 2 seconds.
                child = GenerateChild(poolSize * props.TimeBetweenCasts, props.MaxContinuousCastTime);
            }

            shot.Constructor(this, child, seq, props);
            shot.StrikeObserver = this;
            shot.layerMask = dependencies.LayerMask;
            shot.EFactory = explosionFactory;
            return shot;
        }
    }
}
