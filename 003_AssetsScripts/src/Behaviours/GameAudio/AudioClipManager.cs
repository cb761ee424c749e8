/*
 * Plays audio clips through pooled AudioSources under per-group limits. Each clip gets one
 * ClipWrapper, keyed by the clip's instance ID and tied to the ClipGroup of its first play. A play
 * request picks the object to sound from: a shared 2D player, the given object, or a surrogate
 * standing in for it. It then takes a free AudioSource from that object or adds one, and hands
 * both to the wrapper if the group allows it. Every wrapperUpdateTime seconds, and every frame
 * while paused, the wrappers are updated and entries for destroyed objects are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.PauseGUI;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.GameAudio {

    [MonoDoc("Provides a centralized management of audio clips and how they are played.")]
    public class AudioClipManager : MonoBehaviour {
        /// <summary>
        /// Copied into clipGroups by name at Start; two groups with the same name make
        /// Dictionary.Add throw.
        /// </summary>
        public ClipGroup[] groups;

        [Tooltip("The time (in seconds) to run clip garbage collection")]
        public float wrapperUpdateTime = 0.5f;


        private Dictionary <AudioGroupName, ClipGroup> clipGroups;
        private Dictionary <int, ClipWrapper> clips;

        /// <summary>
        /// Idle sources on each object that can be reused, returned through AddFreeAudioSource.
        /// </summary>
        private Dictionary <GameObject, List <AudioSource>> freeAudioSources;
        private Dictionary <GameObject, GameObject> surrogates;

        private GameObject audioPlayer2D;

        private void Start() {
            clipGroups = new Dictionary <AudioGroupName, ClipGroup>();
            clips = new Dictionary <int, ClipWrapper>();
            freeAudioSources = new Dictionary <GameObject, List <AudioSource>>();
            surrogates = new Dictionary <GameObject, GameObject>();

            foreach (var group in groups) {
                clipGroups.Add(group.name, group);
            }

            audioPlayer2D = new GameObject("2D Audio Player");
            audioPlayer2D.transform.parent = GlobalParent.GetGlobalParent();

        }

        private void OnEnable() {
            // OnEnable runs before Start, but the coroutine waits one period before its first
            // update, and by then the dictionaries exist.
            StartCoroutine(UpdateWrappers());
        }

        private void Update() {
            if (Pause.IsPaused)
                UpdateWrappersNow();
        }

        private IEnumerator UpdateWrappers() {
            while (gameObject.activeInHierarchy) {
                yield return new WaitForSeconds(wrapperUpdateTime);
                UpdateWrappersNow();
            }
        }

        private void UpdateWrappersNow() {
            foreach (var clip in clips.Values) {
                clip.Update();
            }

            // Drop what was kept for destroyed objects; a surrogate goes once its clips have ended
            foreach (var bind in surrogates.Keys.Where(b => b == null && !surrogates[b].GetComponents<AudioSource>().Any(s => s.isPlaying)).ToList()) {
                Destroy(surrogates[bind]);
                surrogates.Remove(bind);
            }

            // A destroyed key still sits in the dictionary but compares equal to null through
            // Unity's equality; ToList copies the keys so that entries can be removed inside the
            // loop.
            foreach (var bind in freeAudioSources.Keys.Where(b => b == null).ToList()) {
                freeAudioSources.Remove(bind);
            }
        }

        public void SetGroupVolume(AudioGroupName groupName, float volume, bool updateCurrentClips) {
            var group = groups.FirstOrDefault(g => g.name == groupName);

            if (group == null) {
                Logger.Error("No group with name '" + groupName + "' found on audio manager!");
                return;
            }

            // The group found here is the same object held in clipGroups, so later plays see the
            // new multiplier.
            group.volumeMultiplier = volume;

            if (updateCurrentClips) {
                var affected = clips.Where(c => c.Value.group == group).Select(c => c.Value);
                foreach (var clipWrapper in affected) {
                    clipWrapper.SetVolume(volume);
                }
            }
        }

        public AudioSource PlayClip3D(AudioClip clip, AudioGroupName groupName, GameObject positionBind, AProps settings, bool useSurrogate) {
            return PlayClip(clip, groupName, positionBind, settings, useSurrogate);
        }

        public AudioSource PlayClip2D(AudioClip clip, AudioGroupName groupName, AProps settings) {
            return PlayClip(clip, groupName, audioPlayer2D, settings, false);
        }

        /// <summary>
        /// Only forgets the mapping; the surrogate object itself is left in place.
        /// </summary>
        public void RemoveSurrogate(GameObject bind) {
            surrogates.Remove(bind);
        }

        private AudioSource PlayClip(AudioClip clip, AudioGroupName groupName, GameObject bind, AProps settings, bool useSurrogate) {

            ClipWrapper wrapper;
            var id = clip.GetInstanceID();

            if (!clips.ContainsKey(id)) {

                if (!clipGroups.ContainsKey(groupName)) {
                    Logger.Error("Audio clip group was not defined in inspector array: " + groupName);
                    return null;
                }

                var supplier = clipGroups[groupName];
                wrapper = new ClipWrapper(clip, supplier, this);

                clips[id] = wrapper;
            }

            else {
                wrapper = clips[id];

                // A clip keeps the group of its first play; naming a different group later only
                // logs a warning.
                if (wrapper.group.name != groupName) {
                    Logger.Warning("The clip " + clip.name + " was played in another clip group than previously called. " +
                                        "Previous group was " + wrapper.group.name + ", current is " + groupName);
                }
            }

            if (useSurrogate) {
                var pos = bind.transform.position;
                if (surrogates.ContainsKey(bind)) {
                    bind = surrogates[bind];
                }

                else {
                    var surrogate = new GameObject("Audio Surrogate");
                    surrogate.transform.parent = GlobalParent.GetSubParent("Audio Surrogates");
                    surrogates.Add(bind, surrogate);
                    bind = surrogate;
                }

                // The position is read from the original before bind is swapped, and the surrogate
                // is moved there on every play.
                bind.transform.position = pos;
            }

            // && binds tighter than ||, so mandatory skips both checks. Otherwise the group needs
            // a free slot, and this clip's last play must be more than minimumTimeDifference ago.
            // With maxClips 10 and 10 clips playing, or a last play 0.03 s ago against 0.05,
            // nothing plays and null is returned.
            if (settings.mandatory || wrapper.group.ClipsPlaying < wrapper.group.maxClips && Time.time - wrapper.lastPlayedAt > wrapper.group.minimumTimeDifference) {
                var source = GetAudioSource(bind);
                wrapper.Play(bind, source, settings);
                return source;
            }

            return null;

        }

        private AudioSource GetAudioSource(GameObject bind) {
            if (!freeAudioSources.ContainsKey(bind)) {
                freeAudioSources.Add(bind, new List <AudioSource>());
            }

            // Sources stay on their own object because an AudioSource sounds from its object's
            // position.
            if (freeAudioSources[bind].Count == 0)
                return bind.AddComponent<AudioSource>();
            else {
                var source = freeAudioSources[bind][0];
                freeAudioSources[bind].RemoveAt(0);
                return source;
            }
        }

        internal void AddFreeAudioSource(GameObject bind, AudioSource source) {
            if (!freeAudioSources.ContainsKey(bind)) {
                freeAudioSources.Add(bind, new List <AudioSource>());
            }

            freeAudioSources[bind].Add(source);
        }
    }

    [Serializable]
    public class ClipGroup {
        public AudioGroupName name;

        [Tooltip("Only used to display the current number of used clips. Changing this value will not affect anything")]
        public int clipsPlayingView;

        private int clipsPlaying;

        public float volumeMultiplier = 1f;

        public int maxClips = 10;

        [Tooltip("The minimum amount of time (in seconds) that need to pass between two plays of the same clip")]
        public float minimumTimeDifference = 0.05f;


        /// <summary>
        /// Setting the count also updates clipsPlayingView so the inspector shows it.
        /// </summary>
        public int ClipsPlaying {
            get { return clipsPlaying; }
            set {
                clipsPlaying = value;
                clipsPlayingView = value;
            }
        }
    }
}
