// Stand-in for Unity (UnityEngine): AudioClip, AudioSource (nothing is heard; play state follows game time)
using System;

namespace UnityEngine {
    public class AudioClip : Object {
        // Host side: clips are made with a name and a length in seconds.
        public float length;

        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float panLevel = 1f;

        bool playing, paused;
        float startTime, pausedAt, oneShotEnd = float.NegativeInfinity;

        float Duration(AudioClip c) { return c == null ? 0f : c.length / Math.Max(Math.Abs(pitch), 0.0001f); }

        public bool isPlaying {
            get {
                if (Time.time < oneShotEnd) return true;
                if (!playing || paused || clip == null) return false;
                if (loop) return true;
                if (Time.time - startTime < Duration(clip)) return true;
                playing = false;
                return false;
            }
        }
        public float time {
            get { if (!playing || clip == null) return 0f; float t = ((paused ? pausedAt : Time.time) - startTime) * pitch; return loop && clip.length > 0f ? t % clip.length : Math.Min(t, clip.length); }
        }

        public void Play() { playing = true; paused = false; startTime = Time.time; }
        public void Stop() { playing = false; paused = false; oneShotEnd = float.NegativeInfinity; }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Time.time; } }

        // As Unity: a temporary "One shot audio" object plays the clip and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var src = go.AddComponent<AudioSource>();
            src.clip = clip; src.volume = volume;
            src.Play();
            Destroy(go, clip.length * Math.Max(Time.timeScale, 0.01f));
        }
    }
}
