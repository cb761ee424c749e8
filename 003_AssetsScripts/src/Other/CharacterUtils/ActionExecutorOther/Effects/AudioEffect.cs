/*
 * Plays its clip in 3D at the bound GameObject through the global audio manager, at the configured
 * volume and group, without a surrogate.
 */
using System;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.GameAudio;
using UnityEngine;

namespace Assets.Scripts.Other.CharacterUtils.ActionExecutorOther.Effects
{
    [Serializable]
    public class AudioEffect : ActionExecutorEffect
    {
        public AudioClip clip;
        public AudioGroupName group;
        public GameObject bind;
        public float volume;

        protected override void Trigger_Protected()
        {
            // A missing clip or bind skips the effect without an error.
            if(clip == null || bind == null)
            {
                return;
            }

            GlobalRequirements.Instance.AudioManager.PlayClip3D(clip, group, bind, new AProps{Volume = volume}, false);
        }
    }
}
