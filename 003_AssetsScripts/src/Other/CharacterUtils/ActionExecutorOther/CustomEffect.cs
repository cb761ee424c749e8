/*
 * Configurable effects fired by actions. EffectSelector holds one field per effect kind and
 * triggers only the one chosen by its select value. Each ActionExecutorEffect starts a coroutine
 * that waits out its delay and then runs the subclass's Trigger_Protected.
 */
using System;
using System.Collections;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Effects;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Other.CharacterUtils.ActionExecutorOther
{
    [Serializable]
    public class EffectSelector
    {
        [Selector] public ActionExecutorEffects select;

        [ShowOnSelection((int) ActionExecutorEffects.AUDIO)]
        public AudioEffect audioEffect;

        [ShowOnSelection((int) ActionExecutorEffects.PARTICLES)] [EndOfGroup]
        public ParticleEffect particleEffect;

        public void Trigger()
        {
            switch(select)
            {
                case ActionExecutorEffects.AUDIO:
                    audioEffect.Trigger();
                    break;
                case ActionExecutorEffects.PARTICLES:
                    particleEffect.Trigger();
                    break;
                default:
                    // Any enum value without a case here throws, so a new ActionExecutorEffects
                    // member needs its own branch.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    [Serializable]
    public abstract class ActionExecutorEffect
    {
        public float delay;

        public void Trigger()
        {
            CoroutineCreator.CreateCoroutine(Coroutine());
        }

        private IEnumerator Coroutine()
        {
            // Delays of 0.001 s or less yield no WaitForSeconds; longer ones wait in scaled game
            // time, so a time scale of zero holds the effect back.
            if(delay > 0.001f)
            {
                yield return new WaitForSeconds(delay);
            }

            Trigger_Protected();
        }

        protected abstract void Trigger_Protected();
    }
}
