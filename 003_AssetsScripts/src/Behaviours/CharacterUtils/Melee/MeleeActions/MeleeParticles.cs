/*
 * Shows a pooled particle effect at every melee strike on this gameObject. Start fills a pool with
 * poolSize holders built from prefab. Each MeleeStrikeEvent then loads one of them at the strike
 * point, oriented by the strike direction.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee.MeleeActions
{
    /// <summary>
    /// Plays particles on melee strikes
    /// </summary>
    [MonoDoc("Plays particles on melee strikes")]
    [RequireComponent(typeof(MeleeCollider))]
    public class MeleeParticles : MonoBehaviour, EventListener<MeleeStrikeEvent>
    {
        public int poolSize;
        public GameObject prefab;
        public float poolUpdateTime = .5f;

        private Pool<ParticleHolder> pool;

        private void Start()
        {
            // The pool is filled before the listener is registered, so strikes only arrive once
            // the holders exist.
            pool = new Pool<ParticleHolder>(poolUpdateTime, true, name);
            for (int i = 0; i < poolSize; i++)
            {
                pool.AddObject(new ParticleHolder(prefab));
            }

            EventManager.RegisterListener<MeleeStrikeEvent>(this, gameObject);
        }

        public void HandleEvent(MeleeStrikeEvent evt)
        {
            pool.LoadActiveObject(evt.StrikeInfo.Point, evt.StrikeInfo.Direction);
        }
    }
}
