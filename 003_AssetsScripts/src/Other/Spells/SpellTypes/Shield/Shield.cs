/*
 * Places a row of shields across the aim direction, on the ground at Range from the caster. The
 * constructor builds the pool and measures the first shield's largest dimension as the spacing
 * between neighbors. Each cast flattens the aim and places a center shield when Quantity is odd.
 * It then adds symmetric pairs found by GameMath.GetCircleIntersections, dropping every shield
 * onto the ground below its point. When the spell is fertile, each shield also gets a child
 * sequence and frequency.
 */
using Assets.Scripts.Behaviours.Spells.SpellControllers;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Shield
{
    public class Shield : Spell
    {
        private Pool<ShieldController> pool;

        /// <summary>
        /// Spacing between neighboring shields, measured once from the first shield built.
        /// </summary>
        private float shieldSeparation;

        public Shield
            (
                PropertyList pList, 
                bool isPrimary, 
                SpellGenerator childGenerator, 
                SpellDependencies dependencies, 
                ShieldData data
            )
            :base(pList, isPrimary, childGenerator, dependencies, data)
        {            
            pool = new Pool<ShieldController>(0.1f, true, "Shield Spell");
            int recommendedPoolSize = Pool<ShieldController>.RecomendPoolSize(props.Quantity, props.TimeBetweenCasts, props.MaxContinuousCastTime);

            for (int i = 0; i < recommendedPoolSize; i++)
            {
                ShieldController controller = CreateShield(data.prefab, recommendedPoolSize);
                if (i == 0)
                {
                    shieldSeparation = GetLargestDimension(controller.gameObject);
                }
                pool.AddObject(controller);
            }
        }

        protected override void DestroyProtected()
        {
            foreach (ShieldController controller in pool)
            {
                controller.DestroySelf();
            }

            pool.Destroy();
        }

        protected override void CastBeginProtected(Vector3 position, Vector3 direction)
        {
            props.CastAudio.Play(positionMarker, false);
            direction.y = 0;
            // Even counts have no center shield, so the pairs sit half a spacing off center.
            bool cast0 = props.Quantity % 2 == 0;
            Vector3 unitRay = direction.normalized * props.Range;
            if (!cast0)
            {
                PlaceShield(position + unitRay, direction);
            }

            Vector2 ray = new Vector2(unitRay.x, unitRay.z).normalized * props.Range;

            // Example with spacing S: Quantity 3 places a center shield plus a pair at separation
            // S. Quantity 4 places pairs at S/2 and 1.5 S.
            int halfCastCount = Mathf.FloorToInt(props.Quantity / 2f);
            for (int i = 1; i <= halfCastCount; i++)
            {
                float sep = shieldSeparation;
                float n;
                if (cast0)
                {
                    if (i == 1)
                    {
                        n = i;
                        sep /= 2f;
                    }
                    else
                    {
                        // Later even pairs step by whole spacings: i = 2 gives 1.5 S and i = 3
                        // gives 2.5 S.
                        n = i - 0.5f;
                    }
                }
                else
                {
                    n = i;
                }
                
                sep *= n;
                Vector2[] intersections = GameMath.GetCircleIntersections(props.Range, ray, sep);
                if (intersections == null)
                {
                    // Stops placing further pairs; returning here also skips the
                    // ContinuousAudio.Stop below.
                    return;
                }
                
                Vector3 pointOne = position + new Vector3(intersections[0].x, 0, intersections[0].y);
                Vector3 pointTwo = position + new Vector3(intersections[1].x, 0, intersections[1].y);

                // Pair shields face outward, along the line from the caster to their point.
                PlaceShield(pointOne, pointOne - position);
                PlaceShield(pointTwo, pointTwo - position);
            }
            props.ContinuousAudio.Stop();
        }

        private void PlaceShield(Vector3 dropPoint, Vector3 direction)
        {
            // Starts 5 units above the point and searches 20 units down, so ground from 5 above to
            // 15 below the point is found. A miss places no shield.
            Ray ray = new Ray(dropPoint + Vector3.up * 5, Vector3.down);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 20f, (int)dependencies.LayerMask))
            {
                pool.LoadActiveObject(hit.point, direction);
            }
        }

        private ShieldController CreateShield(GameObject prefab, int poolSize)
        {
            GameObject instatiated = prefab.CreateInstance();
            ShieldController controller = instatiated.GetComponent<ShieldController>();

            AutoSpellCast.MultiCastSequence seq = null;
            Spell child = null;
            if (this.IsFertile())
            {
                // Example: TimeBetweenCasts 2 gives 0.3. The sequence then lasts 0.27 with one
                // cast, and a pool of 4 gives a child interval of 1.2.
                float timeBetweenCasts = props.TimeBetweenCasts * 0.15f;
                seq = AutoSpellCast.MultiCastSequence.MakeStandardSequence(timeBetweenCasts * 0.9f, 1);
                child = GenerateChild(timeBetweenCasts * poolSize, props.MaxContinuousCastTime);
                controller.ChildSpellFrequency = timeBetweenCasts;
            }
            
            controller.Constructor(this, child, seq, props);
            return controller;
        }

        private float GetLargestDimension(GameObject shield)
        {
            MeshFilter filter = shield.GetComponentInChildren<MeshFilter>();
            Mesh mesh = filter.sharedMesh;
            // Without a mesh, the spacing falls back to 1.
            if (mesh == null)
            {
                Logger.Warning("Shield shared mesh was null, using the default shield separation of 1. There may be" +
                    "problems when creating multiple shields at once");
                return 1;
            }
            Vector3 size = mesh.bounds.size;
            Vector3 scale = shield.transform.localScale;
            // Example: bounds (1, 2, 0.2) with scale (2, 1, 1), scaled per axis, give (2, 2, 0.2)
            // and a largest dimension of 2.
            size = GameMath.MultiplyAxis(size, scale);

            // Starting from 0 means the result is never below 0.
            float largest = 0;
            if (size.x > largest) { largest = size.x; }
            if (size.y > largest) { largest = size.y; }
            if (size.z > largest) { largest = size.z; }
            return largest;
        }
    }
}
