/*
 * Wraps one spell's audio clip settings and plays the clip through the global audio clip manager.
 * It remembers the AudioSource started for each GameObject so the sources can later be stopped,
 * queried or released. Play takes the 3D or 2D path from data.is3D, using the settings that
 * GetProperties builds, which include VolumeMultiplier. Stop, IsPlaying and Destroy act only on
 * recorded sources whose clip still equals this property's clip. Merging keeps only this
 * instance's data.
 */
namespace Assets.Scripts.Other.Spells.Property.PropertyTypes {
    using Assets.Scripts.Behaviours.Application;
    using Assets.Scripts.Behaviours.GameAudio;
    using Assets.Scripts.Other.Spells.Definition;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// This propertyType is different in that it is stateful. Consult sample code before using.
    /// </summary>
    [PropertyDataSelect(typeof(AudioPropertyData))]
    public class Audio : PropertyType
    {
        private AudioPropertyData data;
        /// <summary>
        /// Keyed by the locationBind passed to Play; only the first non-null source recorded for a
        /// GameObject is kept.
        /// </summary>
        private Dictionary<GameObject, AudioSource> sourceInstances;

        private AudioClipManager audioManager;

        public Audio(PropertyData allData) : base(allData)
        {
            data = allData.audioData;
            // The audio manager is fetched once here, so GlobalRequirements.Instance must already
            // exist when an Audio is constructed.
            audioManager = GlobalRequirements.Instance.AudioManager;

            sourceInstances = new Dictionary<GameObject, AudioSource>();

            // Starts at 1 so GetProperties returns the configured volume unchanged until a caller
            // scales it.
            VolumeMultiplier = 1f;
        }

        public float VolumeMultiplier
        {
            get; set;
        }

        //audio clip must not have a volume of above 1, otherwise everything gets super loud.

        public void Play(GameObject locationBind, bool useSurrogate)
        {
            // Props are built at play time, so a change to VolumeMultiplier affects only later
            // Play calls, not sources already playing.
            AProps props = GetProperties();
            AudioSource audioSource;
            if (data.is3D)
            {
                audioSource = audioManager.PlayClip3D(data.clip, AudioGroupName.SPELLS, locationBind, props, useSurrogate);
            }
            else
            {
                audioSource = audioManager.PlayClip2D(data.clip, AudioGroupName.SPELLS, props);
            }

            // A null source is not recorded; a second Play for the same GameObject still plays,
            // but only the first source stays tracked for Stop and IsPlaying.
            if (audioSource != null && !sourceInstances.ContainsKey(locationBind))
            {
                sourceInstances.Add(locationBind, audioSource);
            }
        }

        /// <summary>
        /// The other entries in properties are not read; the result is a fresh Audio with this name
        /// and audio data, an empty source map and a multiplier of 1.
        /// </summary>
        public override PropertyType Merge(List<PropertyType> properties)
        {
            PropertyData newPropertyData = new PropertyData
            {
                propertyName = PropertyName,
                audioData = data
            };

            Audio result = new Audio(newPropertyData);

            return result;
        }

        public override void Destroy()
        {
            // Surrogates are removed only for sources whose clip still matches, but every entry is
            // then cleared from the map.
            foreach(KeyValuePair<GameObject, AudioSource> instance in GetMySources())
            {
                audioManager.RemoveSurrogate(instance.Key);
            }

            sourceInstances.Clear();
        }

        public void Stop()
        {
            foreach (KeyValuePair<GameObject, AudioSource> sourceInstance in GetMySources())
            {
                sourceInstance.Value.Stop();
            }
        }

        public bool IsPlaying()
        {
            return GetMySources().Any(sourceInstance => sourceInstance.Value.isPlaying);
        }

        private IEnumerable<KeyValuePair<GameObject, AudioSource>> GetMySources()
        {
            // Entries whose AudioSource now holds a different clip are skipped by Stop, IsPlaying
            // and Destroy.
            return sourceInstances.Where(sourceInstance => sourceInstance.Value.clip == data.clip);
        }

        public AudioClip GetClip()
        {
            return data.clip;
        }

        public AProps GetProperties()
        {
            return new AProps
            {
                Loop = data.looping,
                MinDistance = data.minDistance,
                MaxDistance = data.maxDistance,
                PanLevel = data.is3D ? 1 : 0,
                Volume = data.volume * VolumeMultiplier
            };
        }
   }

    /// <summary>
    /// Serialized settings for Audio; if not set, the clip is 2D and not looping.
    /// </summary>
    [System.Serializable]
    public class AudioPropertyData
    {
        public AudioClip clip;
        public float volume;
        public float minDistance, maxDistance;
        public bool is3D = false;
        public bool looping = false;
    }

}
