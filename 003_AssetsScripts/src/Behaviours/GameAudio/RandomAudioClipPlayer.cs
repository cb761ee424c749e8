/*
 * Plays clips from a fixed set in random order through the global audio clip manager, either on
 * demand or from a timed loop. Start fetches the manager and builds a NonRepeatingRandom over the
 * clips using minClipsBetweenRepeats. Unless the mode is script-controlled, Start also launches a
 * coroutine that keeps calling Play. Play picks the next clip and routes it as 3D, bound to this
 * object, or as 2D. It records the clip so the loop can wait for its length.
 */
using System.Collections;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.SelectorSystem;
using Assets.Scripts.Other.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Behaviours.GameAudio
{
    [MonoDoc("Takes several audio clips, and player then in a non-repeating random order. "
    + "See XML docs for more details on additional features")]
    public class RandomAudioClipPlayer : MonoBehaviour
    {
        public bool enable;
        [Selector]
        [Tooltip(
        "SCRIPT_CONTROLLED: No clips will be played until the Play() method is called\n\n" +
        "AFTER_X_SECONDS: Clips will be player after a given period of time\n\n" +
        "WHEN_CLIP_ENDS: Clips will be played immediately after the previous one\n\n")]
        public PlayMode playNextClip;
        [Tooltip("Ensures that audio clips do not repeat soon after playing.")]
        public int minClipsBetweenRepeats;

        [ShowOnSelection(1)]
        [Tooltip("Time to wait between clips")]
        public float afterSecondsInterval;

        [Tooltip("Will pause playing for a set amount of time every x plays")]
        [ShowOnSelection(1, 2)]
        public int autoPauseEveryXPlays = -1;
        [ShowOnSelection(1, 2)]
        [Tooltip("Time to pause")]
        public float autoPauseTime;

        public bool is3D = true;

        public AProps settings;
        public bool useSurrogate;
        public AudioGroupName group;

        public AudioClip[] clips;

        private AudioClipManager manager;
        private NonRepeatingRandom<AudioClip> random;

        private int playsSincePause = 0;
        private AudioClip currentClip;

        void Start()
        {
            manager = Assets.Scripts.Behaviours.Application.GlobalRequirements.Instance.AudioManager;
            random = new NonRepeatingRandom<AudioClip>(this.minClipsBetweenRepeats, clips);
            // Only the two timed modes start the loop; in SCRIPT_CONTROLLED mode, Play must be
            // called from elsewhere.
            if (playNextClip != PlayMode.SCRIPT_CONTROLLED)
                StartCoroutine(PlayNextAfterSeconds());
        }

        public void Play()
        {
            // Before Start runs, manager is null and nothing plays. When disabled, the coroutine
            // still counts the call toward playsSincePause.
            if (!enable || manager == null) return;
            AudioClip clip = random.GetRandom();
            if (is3D)
            {
                manager.PlayClip3D(clip, group, gameObject, settings, useSurrogate);
            }
            else
            {
                manager.PlayClip2D(clip, group, settings);
            }
            currentClip = clip;
        }

        IEnumerator PlayNextAfterSeconds()
        {
            while (true)
            {
                // The check is an equality test. The default of -1 never matches, because the
                // counter starts at 0 and only grows. With 3, the loop plays three clips, waits
                // autoPauseTime, resets to 0 and repeats. With 0, it pauses once before the first
                // clip and then never again.
                if (autoPauseEveryXPlays == playsSincePause)
                {
                    playsSincePause = 0;
                    yield return new WaitForSeconds(autoPauseTime);
                }
                Play();
                playsSincePause++;
                // Any mode other than AFTER_X_SECONDS waits for the length of the last recorded
                // clip. If no clip has been recorded yet, it waits zero seconds.
                if (playNextClip == PlayMode.AFTER_X_SECONDS) yield return new WaitForSeconds(afterSecondsInterval);
                else yield return new WaitForSeconds(currentClip != null ? currentClip.length : 0);
            }
        }
    }
}
