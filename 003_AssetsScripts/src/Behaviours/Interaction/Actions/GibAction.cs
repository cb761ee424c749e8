/*
 * Aims a particle burst along a strike's direction. Awake pauses the system; Trigger points this
 * transform along the direction, rotates it by the Euler offset, and plays the system with its
 * children.
 */
using Assets.Scripts.Other.Entities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [RequireComponent(typeof(ParticleSystem))]
    public class GibAction : InteractionEvent
    {
        public Vector3 offset;

        ParticleSystem particles;

        void Awake()
        {
            particles = GetComponent<ParticleSystem>();
            particles.Pause(true);
        }

        public void Trigger(StrikeInfo info)
        {
            InvokeEvent( () =>
            {
                transform.forward = info.Direction;
                transform.Rotate(offset);
                particles.Play(true);
            } );
        }
    }
}
