/*
 * Inspector bundle of a clip, its group and its settings that plays through the global
 * AudioManager in 2D or 3D. It keeps the returned AudioSource in InstanceCache, which is null when
 * the manager declined to play.
 */
using System;
using Assets.Scripts.Behaviours.Application;
using UnityEngine;

namespace Assets.Scripts.Behaviours.GameAudio {
    [Serializable]
    public class ClipTuple {
        public AudioGroupName group;
        public AudioClip clip;
        public AProps settings;

        public AudioSource InstanceCache { get; private set; }

        public AudioSource Use2D() {
            InstanceCache = GlobalRequirements.Instance.AudioManager.PlayClip2D(clip, group, settings);
            return InstanceCache;
        }

        public AudioSource Use3D(GameObject position, bool useSurrogate) {
            InstanceCache = GlobalRequirements.Instance.AudioManager.PlayClip3D(clip, group, position, settings, useSurrogate);
            return InstanceCache;
        }
    }
}
