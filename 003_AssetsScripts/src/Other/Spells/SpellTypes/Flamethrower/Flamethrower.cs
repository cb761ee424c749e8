/*
 * Runs continuous flame streams from pooled controllers, one stream per cast in progress. The
 * constructor picks the prefab closest to the primary tint and sizes the pool from quantity, cast
 * interval and maximum hold time. It then builds each controller, throwing if instantiation fails.
 * Each cast adds its activated controller to a list. Continuous casts steer the newest entry, and
 * each cast end deactivates and removes the oldest, so the list is first in, first out.
 */
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Other.Colors.ClosestColor;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Flamethrower
{
    public class Flamethrower : Spell
    {
        private Pool<FlamethrowerController> pool;
        /// <summary>
        /// Active controllers in cast order: index 0 is the oldest and the last entry is the
        /// newest.
        /// </summary>
        private List<FlamethrowerController> flamethrowers;

        public Flamethrower
            (
                PropertyList pList, 
                bool isPrimary, 
                SpellGenerator childGenerator, 
                SpellDependencies dependencies, 
                FlamethrowerData data
            )
            :base(pList, isPrimary, childGenerator, dependencies, data)
        {
            Color color = props.Tint.Primary;
            // Chooses among data.prefabs by closeness to the tint, so the prefab array decides
            // which colors are available.
            ClosestColorSelector colorSelector = new ClosestColorSelector(data.prefabs);
            GameObject prefab = colorSelector.GetPrefabForColor(color);
            int poolSize = Pool<FlamethrowerController>.RecomendPoolSize(props.Quantity, props.TimeBetweenCasts, props.MaxContinuousCastTime);
            pool = new Pool<FlamethrowerController>(0.1f, true, "Flamethrower Spell");
            flamethrowers = new List<FlamethrowerController>();
            for (int i = 0; i < poolSize; i++)
            {
                FlamethrowerController flamethrower = CreateFlamethrower(prefab, color);
                if (flamethrower == null)
                {
                    // Stops construction rather than adding a null to the pool.
                    throw new NullReferenceException("Unable to instantiate flamethrower base: " + prefab);
                }
                pool.AddObject(flamethrower);
            }
        }
        

        protected override void DestroyProtected()
        {
            foreach (FlamethrowerController flamethrower in pool)
            {
                flamethrower.DestroySelf();
            }
            pool.Destroy();
        }

        protected override void CastBeginProtected(Vector3 position, Vector3 direction)
        {
            props.CastAudio.Play(positionMarker, false);
            FlamethrowerController flamethrower = pool.LoadActiveObject(position, direction);
            flamethrowers.Add(flamethrower);
        }

        protected override void ContinuousCastProtected(Vector3 position, Vector3 direction)
        {
            // Only the most recent stream follows the caster; older streams are not moved here.
            FlamethrowerController flamethrower = flamethrowers[flamethrowers.Count-1];
            flamethrower.transform.position = position;
            flamethrower.transform.forward = direction;
        }

        protected override void CastEndProtected()
        {
            // Ends the oldest stream first, matching the order in which casts were added.
            FlamethrowerController flamethrower = flamethrowers[0];
            flamethrowers.Remove(flamethrower);
            flamethrower.Deactivate();

            props.CastAudio.Stop();
            props.ContinuousAudio.Stop();
        }

        private FlamethrowerController CreateFlamethrower(GameObject prefab, Color color)
        {
            // The as cast yields null when the result is not a GameObject, which the constructor
            // treats as a failure.
            GameObject instantiate = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (instantiate == null)
            {
                return null;
            }
            FlamethrowerController controller = instantiate.GetComponent<FlamethrowerController>();

            // This is the first of two Constructor calls: it sets color and effect level, and the
            // later call links the spell, child and props.
            controller.Constructor(color, useExpensiveEffects);

            Spell child = null;
            AutoSpellCast.MultiCastSequence seq = null;
            if (IsFertile())
            {
                // Example: TimeBetweenCasts 0.5 gives a child interval of 0.25, and
                // MaxContinuousCastTime 3 gives seqDur 1. Then 1 / 0.25 = 4, plus 2 gives 6 casts.
                float childCastInterval = props.TimeBetweenCasts / 2f;
                float seqDur = props.MaxContinuousCastTime / 3f;
                child = GenerateChild(childCastInterval, seqDur);
                seq = AutoSpellCast.MultiCastSequence.MakeStandardSequence(
                    seqDur, Mathf.RoundToInt(Mathf.Ceil(seqDur / childCastInterval) + 2f));

                controller.ChildSpellCastInterval = childCastInterval;
            }

            controller.Constructor(this, child, seq, props);
            controller.StrikeObserver = this;
            controller.Range = props.Range;
            return controller;
        }
    }
}
