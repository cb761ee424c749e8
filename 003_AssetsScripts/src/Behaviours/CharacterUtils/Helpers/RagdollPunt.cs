/*
 * Launches a ragdoll when its Entity is damaged. It listens for Damaged events on that Entity, and
 * on each one it wakes StopRagdollWhenStill if that component is present. It then overwrites the
 * velocity of every body that was non-kinematic at Start with the strike direction times
 * strikeDirectionEffect.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Entities.Events;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
    /// <summary>
    /// Allows ragdolls to be punted around when damaged. Top kek.
    /// </summary>
    [MonoDoc("Allows ragdolls to be punted around when damaged. Top kek.")]
    [RequireComponent(typeof(Entity))]
    public class RagdollPunt : MonoBehaviour, EventListener<Damaged>
    {
        public float strikeDirectionEffect = 10;

        private StopRagdollWhenStill sleeper;
        private Rigidbody[] bodies;

        private void Start()
        {
            sleeper = GetComponent<StopRagdollWhenStill>();
            bodies = GetComponentsInChildren<Rigidbody>().Where(r => !r.isKinematic).ToArray();
            EventManager.RegisterListener<Damaged>(this, GetComponent<Entity>());
        }

        public void HandleEvent(Damaged evt)
        {
            if (sleeper)
            {
                // Waking comes first because WakeUp zeroes every body's velocity, which would
                // cancel the punt if it ran afterwards.
                sleeper.WakeUp();
            }

            foreach (Rigidbody r in bodies)
            {
                r.velocity = evt.StrikeInfo.Direction * strikeDirectionEffect;
            }
        }
    }
}
