/*
 * Wraps one instance of a particle prefab so a pool can reuse it. The instance is created hidden.
 * Activate shows it and plays its particle systems, Deactivate stops them and hides it, and
 * IsActive reports whether it is still in use.
 */
using System.Linq;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities
{
    /// <summary>
    /// A pooled instance of a particle prefab. Active while any of its systems is alive.
    /// </summary>
    public class ParticleHolder : Poolable
    {
        private readonly GameObject instance;
        private readonly ParticleSystem[] systems;

        public ParticleHolder(GameObject prefab)
        {
            instance = (GameObject) Object.Instantiate(prefab);
            systems = instance.GetComponentsInChildren<ParticleSystem>();
            // Hidden only after the systems are collected, because GetComponentsInChildren skips
            // inactive objects by default.
            instance.SetActive(false);
        }

        public void Activate()
        {
            instance.SetActive(true);
            foreach (var system in systems)
                system.Play();
        }

        public void Deactivate()
        {
            foreach (var system in systems)
                system.Stop();
            instance.SetActive(false);
        }

        public bool IsActive()
        {
            // IsAlive covers both ongoing emission and living particles, so this turns false once
            // every system has finished, even while the instance is still shown.
            return instance.activeSelf && systems.Any(s => s.IsAlive());
        }

        public Transform GetTransform()
        {
            return instance.transform;
        }
    }
}
