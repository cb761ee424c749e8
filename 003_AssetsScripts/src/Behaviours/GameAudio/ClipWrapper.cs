/*
 * Tracks every audio source playing one clip so that the clip's group can count live plays and
 * rescale their volume together. Play binds a source, stores its unscaled volume, applies the
 * group multiplier and raises the group count. Update must be called regularly. It drops finished
 * or destroyed sources, hands finished ones back to the clip manager and lowers the count.
 * SetVolume rescales the live sources from their stored volumes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Behaviours.GameAudio
{
    class ClipWrapper
    {
        public AudioClip clip;
        public List<KeyValuePair<GameObject, AudioSource>> sources;
        public ClipGroup group;
        /// <summary>
        /// Starts at negative infinity, so Time.time minus this value is infinite for a clip that
        /// has never played.
        /// </summary>
        public float lastPlayedAt = float.NegativeInfinity;
        AudioClipManager clipManager;
        // The volume each playing source was given in Play, before the group's multiplier
        Dictionary<AudioSource, float> ownVolumes = new Dictionary<AudioSource, float>();

        int lastCount = 0;

        public ClipWrapper(AudioClip clip, ClipGroup group, AudioClipManager clipManager)
        {
            this.clip = clip;
            this.group = group;
            this.clipManager = clipManager;
            sources = new List<KeyValuePair<GameObject, AudioSource>>();
        }

        public void Play(GameObject bind, AudioSource source, AProps settings)
        {
            sources.Add(new KeyValuePair<GameObject, AudioSource>(bind, source));
            source.clip = clip;
            settings.Apply(source);
            // Stored before the multiplier so that SetVolume can rescale from the unscaled value.
            // For example, settings of 0.8 with a multiplier of 0.5 play at 0.4, and SetVolume(1)
            // restores 0.8.
            ownVolumes[source] = source.volume;
            source.volume *= group.volumeMultiplier;
            source.Play();
            lastPlayedAt = Time.time;
            group.ClipsPlaying++;
        }

        public void Update()
        {
            LinkedList<KeyValuePair<GameObject, AudioSource>> remove =
            new LinkedList<KeyValuePair<GameObject, AudioSource>>();
            // Removal is deferred to the second loop because the list can't be modified during
            // foreach.
            foreach (var kvp in sources)
            {
                GameObject bind = kvp.Key;
                AudioSource source = kvp.Value;
                if (source == null || !source.isPlaying)
                {
                    remove.AddLast(kvp);
                    // A destroyed source is dropped without being handed back to the manager.
                    if (source != null) clipManager.AddFreeAudioSource(bind, source);
                }
            }
            foreach (var kvp in remove)
            {
                sources.Remove(kvp);
                ownVolumes.Remove(kvp.Value);
                group.ClipsPlaying--;
            }
        }

        public void SetVolume(float volume)
        {
            foreach (var source in sources.Select(s => s.Value).Where(s => s != null))
            {
                source.volume = ownVolumes[source] * volume;
            }
        }
    }
}
