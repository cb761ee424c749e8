using Assets.Scripts.Other.Attributes;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
    /// <summary>
    /// Allows fast-moving melee weapons to collide by using multiple raycasts along the weapon's arc
    /// </summary>
    [MonoDoc("Allows fast-moving melee weapons to collide by using multiple raycasts along the weapon's arc")]
    public class MeleeCollider : MonoBehaviour
    {
        /// <summary>
        /// Tracks a node's previous position so it can be cast from there to its current position.
        /// </summary>
        private class Raycaster
        {
            public Raycaster(Transform transform)
            {
                // Starts at the current position, so the first cast spans no distance.
                PreviousPosition = transform.position;
                Transform = transform;
            }

            private Transform Transform
            {
                get;
                set;
            }

            public Vector3 PreviousPosition
            {
                get;
                private set;
            }

            public void UpdatePosition()
            {
                PreviousPosition = Transform.position;
            }

            public Vector3 GetChange()
            {
                // The movement since the last UpdatePosition call.
                return Transform.position - PreviousPosition;
            }
        }

        [Tooltip("Parent of several nodes that will be raycasted from")]
        public Transform raycasterParent;

        public float castRadius;
        public LayerMask layerMask;
        private List<Raycaster> raycasters;

        private void Start()
        {
            raycasters = new List<Raycaster>();
            // Only direct children become nodes, and only those present at Start.
            foreach (Transform child in raycasterParent)
            {
                raycasters.Add(new Raycaster(child));
            }
        }

        /// <summary>
        /// Gets a list of collision info from raycasts between the previous position and the current position.
        /// </summary>
        /// <returns>A list of melee collision events</returns>
        public List<MeleeCollision> GetCollisions()
        {
            var list = new List<MeleeCollision>();
            var addedColliders = new List<Collider>();

            foreach (Raycaster r in raycasters)
            {
                Vector3 change = r.GetChange();
                Ray ray = new Ray(r.PreviousPosition, change);
                Debug.DrawRay(ray.origin, ray.direction.normalized * change.magnitude, Color.white, 1);
                RaycastHit hit;
                if (Physics.SphereCast(ray, castRadius, out hit, change.magnitude, layerMask))
                {
                    if (addedColliders.Contains(hit.collider))
                    {
                        continue;
                    }
                    addedColliders.Add(hit.collider);
                    // The direction is the node's raw movement, so its magnitude is the distance
                    // moved this step.
                    list.Add(new MeleeCollision(hit, change));
                }
            }

            // Each call advances previous positions, so the next call covers only newer movement.
            UpdatePositions();
            return list;
        }

        /// <summary>
        /// Updates all the raycaster's previous positions for raycasting calculations.
        /// </summary>
        public void UpdatePositions()
        {
            foreach (Raycaster r in raycasters)
            {
                r.UpdatePosition();
            }
        }
    }
}
