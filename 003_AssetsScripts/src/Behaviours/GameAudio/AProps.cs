/*
 * Serializable playback settings for one clip; Apply copies them onto an AudioSource.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.GameAudio {
    [System.Serializable]
    public class AProps {
        [Tooltip("Volume multiplier for this clip. Will be affected by the group's current volume.")]
        public float Volume;
        [Tooltip("Sets how much the 3d engine has an effect on the clip.")]
        public float PanLevel;
        [Tooltip("Minimum distance that the clip will be heard at full volume in 3D space.")]
        public float MinDistance;
        [Tooltip("Farthest distance that the clip will be heard at minimum volume in 3D space.")]
        public float MaxDistance;
        [Tooltip("Loop the clip.")]
        public bool Loop;
        /// <summary>
        /// Apply does not copy this; AudioClipManager reads it so a play goes through even when the
        /// group's count or timing limit would refuse it.
        /// </summary>
        [Tooltip("This clip will be played even if the group is full")]
        public bool mandatory;

        /// <summary>
        /// Defaults: full volume, full 3D panning, heard at full volume within 10 units and at
        /// minimum volume from 50; values saved in the inspector replace these.
        /// </summary>
        public AProps() {
            Volume = 1f;
            PanLevel = 1f;
            MinDistance = 10f;
            MaxDistance = 50f;
            Loop = false;
        }

        public void Apply(AudioSource source) {
            source.volume = Volume;
            source.panLevel = PanLevel;
            source.minDistance = MinDistance;
            source.maxDistance = MaxDistance;
            source.loop = Loop;
        }
    }
}
