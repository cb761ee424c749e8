/*
 * Restarts a particle system, children included; clearing before playing drops particles still
 * alive from a previous trigger.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Effects
{
    [Serializable]
    public class ParticleEffect : ActionExecutorEffect
    {
        public ParticleSystem particles;

        protected override void Trigger_Protected()
        {
            particles.Clear(true);
            particles.Play(true);
        }
    }
}
