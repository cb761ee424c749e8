/*
 * Sends a burrowing controller along the ground toward where the cast ray meets terrain. Each cast
 * raycasts forward, falls back to a downward ray from the end of the range, and requires the hit
 * object to carry a MeshBubbleManager. It then clones the data asset, fills in the per-cast start,
 * end, speed and callbacks, and passes the clone to the manager's StartBubble. The update callback
 * moves the pooled controller, and the end callback is the controller's EndBurrow.
 */
using Assets.Scripts.Behaviours.Spells.SpellControllers.Burrow;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Burrow
{
    public class Burrow : Spell
    {
        private BurrowData data;
        private Pool<BurrowController> pool;

        public Burrow
            (
                PropertyList propertyList, 
                bool isPrimary, 
                SpellGenerator childGenerator, 
                SpellDependencies dependencies, 
                BurrowData data
            )
            :base(propertyList, isPrimary, childGenerator, dependencies, data)
        {
            // Works on a copy so that per-cast writes never touch the shared asset.
            this.data = (BurrowData)Object.Instantiate(data);
            pool = new Pool<BurrowController>(0.2f, true, "Burrow Spell");


            // Range / Velocity is the travel time, e.g. 20 / 10 = 2 seconds.
            int recomendedPoolSize = 
                Pool<BurrowController>.RecomendPoolSize(
                    props.Quantity, 
                    props.TimeBetweenCasts,
                    props.Range / props.Velocity);
            for (int i = 0; i < recomendedPoolSize; i++)
            {
                pool.AddObject(CreateController());
            }
        }

        protected override void CastBeginProtected(Vector3 position, Vector3 direction)
        {
            RaycastHit hit;
            bool hitSuccess =
                Physics.Raycast(position, direction, out hit, props.Range, (int) dependencies.LayerMask);
            if (!hitSuccess)
            {
                // A forward miss falls back to a point Range ahead, then searches straight down
                // from there for ground within Range.
                Vector3 firstHitDown = position + direction.normalized * props.Range;
                bool groundHit =
                    Physics.Raycast(firstHitDown, Vector3.down, out hit, props.Range, (int) dependencies.LayerMask);
                if (!groundHit)
                {
                    return;
                }
            }
            MeshBubbleManager groundManager = hit.collider.GetComponent<MeshBubbleManager>();
            // Returns before a controller is loaded, so a hit without a MeshBubbleManager takes
            // nothing from the pool.
            if (groundManager == null)
            {
                return;
            }
            BurrowController controller = pool.LoadActiveObject();
            // Each cast gets a fresh clone because the callbacks below capture this cast's
            // controller. This local hides the data field.
            BurrowData data = (BurrowData)Object.Instantiate(this.data);
            Vector3 start = position + direction.normalized * data.startDistanceFromPlayer;
            data.SetDynamic(props.Velocity, start, hit.point, pos => controller.transform.position = pos, controller.EndBurrow);
            groundManager.StartBubble(data);
        }

        private BurrowController CreateController()
        {
            AutoSpellCast.MultiCastSequence seq = null;
            Spell child = null;
            if (this.IsFertile())
            {
                float timeBetweenCasts = props.MaxContinuousCastTime / 5f;
                int n = Mathf.RoundToInt(Mathf.Ceil(timeBetweenCasts / props.TimeBetweenCasts) * 1.5f);
                seq = AutoSpellCast.MultiCastSequence.MakeStandardSequence(timeBetweenCasts, n);
                child = GenerateChild(props.TimeBetweenCasts, props.MaxContinuousCastTime);
            }

            BurrowController controller = data.burrowerPrefab.CreateInstance<BurrowController>();
            controller.Constructor(this, child, seq, props);
            return controller;
        }

        protected override void DestroyProtected()
        {
            pool.Destroy();
        }


    }
}
