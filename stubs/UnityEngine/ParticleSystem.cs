// Stand-in for Unity (UnityEngine): ParticleSystem (Unity 4 API; particles emitted and aged in game time, nothing drawn)
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position, velocity;
            public float lifetime;
        }

        public bool loop = true;
        public bool playOnAwake = true;
        public float duration = 5f;
        public float emissionRate = 10f;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        /// <summary>
        /// startSize and startColor have no effect in this stub, which keeps no particle size or
        /// color; in Unity they set each new particle's size and color.
        /// </summary>
        public float startSize = 1f;
        public Color startColor = Color.white;
        public float startDelay;
        public float gravityModifier;
        public float playbackSpeed = 1f;
        public int maxParticles = 1000;
        public bool enableEmission = true;
        public bool sendCollisionMessages; // host side: the inspector's Collision module with "Send Collision Messages"

        readonly List<GameObject> collided = new List<GameObject>();

        readonly List<Particle> particles = new List<Particle>();
        readonly float created = Time.time;
        bool playing, paused, started;
        float playStart, lastTime, emitCarry;

        void Sim() {
            if (!started) { started = true; playing = playOnAwake; playStart = lastTime = created; }
            float now = Time.time, dt = (now - lastTime) * playbackSpeed;
            if (paused) playStart += now - lastTime; // a paused system's clock holds
            if (paused || dt <= 0f) { lastTime = now; return; }
            Vector3 g = Physics.gravity * gravityModifier;
            for (int i = particles.Count - 1; i >= 0; i--) {
                var p = particles[i];
                p.lifetime -= dt;
                if (p.lifetime <= 0f) { particles.RemoveAt(i); continue; }
                Vector3 from = p.position; RaycastHit hit;
                p.velocity += g * dt; p.position += p.velocity * dt;
                // A hit removes the particle here; in Unity a colliding particle only dies if the
                // collision module's lifetime loss says so.
                if (sendCollisionMessages && Physics.Linecast(from, p.position, out hit)) { particles.RemoveAt(i); collided.Add(hit.collider.gameObject); continue; }
                particles[i] = p;
            }
            if (playing && enableEmission) {
                float from = lastTime - playStart - startDelay, to = now - playStart - startDelay;
                if (!loop) to = Math.Min(to, duration);
                from = Math.Max(from, 0f);
                if (to > from) {
                    emitCarry += (to - from) * playbackSpeed * emissionRate; int n = (int)emitCarry; emitCarry -= n;
                    float rel = now - playStart - startDelay;
                    for (int i = 0; i < n; i++) Spawn((rel - (from + (to - from) * (i + 1) / n)) * playbackSpeed);
                }
            }
            lastTime = now;
        }

        bool Emitting { get { return playing && (loop || Time.time - playStart - startDelay < duration); } }

        public bool isPlaying { get { Sim(); return playing && !paused && (Emitting || particles.Count > 0); } }
        public int particleCount { get { Sim(); return particles.Count; } }

        IEnumerable<ParticleSystem> With(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) {
            foreach (var ps in With(withChildren)) { ps.Sim(); if (ps.paused) ps.paused = false; else if (!ps.Emitting) { ps.playing = true; ps.playStart = Time.time; ps.emitCarry = 0f; } }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var ps in With(withChildren)) { ps.Sim(); ps.playing = false; ps.paused = false; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var ps in With(withChildren)) { ps.Sim(); if (ps.playing) ps.paused = true; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var ps in With(withChildren)) { ps.Sim(); ps.particles.Clear(); } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) {
            foreach (var ps in With(withChildren)) { ps.Sim(); if ((ps.Emitting && !ps.paused) || ps.particles.Count > 0) return true; }
            return false;
        }

        // Physics.Simulate: particles that met a collider die and send OnParticleCollision(other) to this GameObject
        internal void SendCollisions() {
            Sim();
            foreach (GameObject other in collided.ToArray()) gameObject.SendMessage("OnParticleCollision", other, SendMessageOptions.DontRequireReceiver);
            collided.Clear();
        }

        void Spawn(float age) {
            if (particles.Count >= maxParticles || startLifetime - age <= 0f) return;
            // Every particle leaves along transform.forward at startSpeed from the transform's
            // position, with no emission shape or random spread such as Unity's shape module
            // gives.
            Vector3 v = transform.forward * startSpeed;
            particles.Add(new Particle { position = transform.position + v * age, velocity = v, lifetime = startLifetime - age });
        }

        public int GetParticles(Particle[] particles) {
            Sim();
            int n = Math.Min(particles.Length, this.particles.Count);
            for (int i = 0; i < n; i++) particles[i] = this.particles[i];
            return n;
        }
        public void SetParticles(Particle[] particles, int size) {
            Sim();
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].lifetime > 0f) this.particles.Add(particles[i]);
        }
    }
}
