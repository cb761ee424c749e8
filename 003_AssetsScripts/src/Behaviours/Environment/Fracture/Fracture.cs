/*
 * Swaps an object for a pooled broken copy when it is struck. Trigger hides the intact child and
 * asks the FracturePool to place a fractured copy at this transform, with an impulse along the
 * strike direction. It then moves the particle object just past the impact point and shows it. The
 * particles stay hidden from Start until the first Trigger.
 */
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Entities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment.Fracture
{
    [MonoDoc("Fractures an object when its entity component is destroyed")]
    [RequireComponent(typeof(Entity))]
    public class Fracture : MonoBehaviour
    {
        [Tooltip("Child transform with the normal intented look of this object")]
        public GameObject normalObject;

        public FracturePool fracturePool;
        public GameObject particles;

        [Tooltip("Distance forward from the impact to fire particles")]
        public float particleEmitDistance = 1;

        public float force = 10;

        private void Start()
        {
            particles.SetActive(false);
        }

        public void Trigger(StrikeInfo evt)
        {
            var point = evt.Point;
            var dir = evt.Direction;

            normalObject.SetActive(false);
            // The impulse is the strike direction rescaled to force: direction (0,0,5) with force
            // 10 gives (0,0,10), applied at the strike point.
            fracturePool.FractureAt(transform.position, transform.rotation, point, dir.normalized * force);

            FireParticles(point, dir);
        }

        private void FireParticles(Vector3 position, Vector3 direction)
        {
            particles.transform.forward = direction;
            // With particleEmitDistance 1 and an impact at (0,0,0) heading +z, the particles
            // appear at (0,0,1) facing +z.
            particles.transform.position = position + direction.normalized * particleEmitDistance;
            particles.SetActive(true);
        }
    }
}
