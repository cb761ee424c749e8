/*
 * Pairs a sphere-cast hit with the movement vector that produced it; MeleeCollider passes each
 * node's unnormalized frame-to-frame change as Direction.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
    public class MeleeCollision
    {
        public MeleeCollision(RaycastHit hit, Vector3 direction)
        {
            Hit = hit;
            Direction = direction;
        }

        public RaycastHit Hit
        {
            get;
            private set;
        }

        public Vector3 Direction
        {
            get;
            private set;
        }
    }
}
