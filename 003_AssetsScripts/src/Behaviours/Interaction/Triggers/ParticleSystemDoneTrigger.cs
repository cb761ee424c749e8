/*
 * After StartWaiting, waits for the particle system, counting its children, to become alive and
 * then to die, then fires its events once. The first wait keeps an already dead system pending
 * until it plays. Each StartWaiting call starts another independent wait.
 */
using System.Collections;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Coroutine.Returns;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    [MonoDoc("Calls events after a particle system changes from alive to dead. Note that it will not call events if started dead.")]
    [RequireComponent(typeof (ParticleSystem))]
    public class ParticleSystemDoneTrigger : InteractionEvent
    {
        private ParticleSystem particles;

        public UnityEvent events;

        public void StartWaiting()
        {
            particles = GetComponent<ParticleSystem>();
            this.StartCustomCoroutine(Wait());
        }

        private IEnumerator Wait()
        {
            yield return new WaitForTrue(() => particles.IsAlive(true));
            yield return new WaitForTrue(() => !particles.IsAlive(true));

            InvokeEvent(events.Invoke);
        }
    }
}
