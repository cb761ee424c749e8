/*
 * Beam spell. CastBegin shows a charge pulse with a charge sound; after ChargeTime, StartRay fires
 * the ray, switches to cast and loop audio, and turns physical effects back on. While casting, the
 * pulse and ray follow the caster's position and aim. The ray reports hits and misses through
 * events, which move the sparks to the hit point and apply rate-limited continuous damage. Ending
 * the cast stops all of these.
 */
using System;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Spells.SpellControllers.Beam;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Beam
{
    public class Beam : Spell
    {
        private BeamRayController ray;
        private BeamPulseController chargePulse;
        private LightController sparks;

        private BeamData data;
        private AudioSource chargeSound;
        private AudioSource loopSound;

        private bool previousHitState;

        public Beam(Property.PropertyList propertyList, bool isPrimary, SpellGenerator childGenerator, SpellDependencies dependencies, BeamData data)
            : base(propertyList, isPrimary, childGenerator, dependencies, data)
        {
            this.data = data;

            // Prefab instances are created once and hidden, reused across casts and destroyed in
            // DestroyProtected.
            chargePulse = data.pulsePrefab.CreateInstance<BeamPulseController>(true);
            chargePulse.gameObject.SetActive(false);

            ray = data.rayPrefab.CreateInstance<BeamRayController>(true);
            ray.LayerMask = dependencies.LayerMask;
            ray.Constructor(null, null, null, props);
            ray.gameObject.SetActive(false);
            
            // Hit and miss events drive the sparks and the damage, so no damage is done in
            // ContinuousCastProtected itself.
            ray.OnCastHit += OnRayCastHit;
            ray.OnCastMiss += OnRayCastMiss;

            sparks = data.sparksPrefab.CreateInstance<LightController>(true);
            sparks.TurnFullOff();
        }

        protected override void CastBeginProtected(Vector3 position, Vector3 direction)
        {
            // StartRay is passed to the pulse together with ChargeTime.
            chargePulse.BeginPulse(StartRay, props.ChargeTime);
            chargeSound = data.chargeSound.Use3D(chargePulse.gameObject, false);

            // Undoes the StartPhysicalEffects from CastBegin, so the caster moves freely while
            // charging; StartRay turns the effects back on.
            EndPhysicalEffects();
        }

        private void StartRay()
        {
            ray.BeginFire();
            chargeSound.Stop();
            props.CastAudio.Play(ray.gameObject, false);
            loopSound = data.loopSound.Use3D(ray.gameObject, false);

            StartPhysicalEffects();

            // Clearing the flag lets SparksOn switch the sparks on.
            previousHitState = false;
            SparksOn();
        }

        protected override void ContinuousCastProtected(Vector3 position, Vector3 direction)
        {
            chargePulse.transform.position = position;

            ray.transform.position = position;
            ray.transform.forward = direction;
        }

        protected override void CastEndProtected()
        {
            ray.EndFire();
            chargePulse.Cancel();
            chargeSound.Stop();
            props.CastAudio.Stop();
            // loopSound is set only in StartRay, so it is null if the cast ends during charging.
            if (loopSound)
            {
                loopSound.Stop();
            }
            SparksOff();
        }

        protected override void DestroyProtected()
        {
            UnityEngine.Object.Destroy(ray.gameObject);
            UnityEngine.Object.Destroy(chargePulse.gameObject);
            UnityEngine.Object.Destroy(sparks.gameObject);
        }

        private void OnRayCastHit(RaycastHit hit)
        {
            SparksOn();

            // A 0.1 offset along the normal places the sparks just off the surface.
            sparks.transform.position = hit.point + hit.normal * 0.1f;
            sparks.transform.forward = hit.normal;

            // Damage is rate-limited by ContinuousStrike through TimeBetweenStrikes.
            ContinuousStrike(hit.point, ray.transform.forward, hit.collider, 1f);
        }

        private void OnRayCastMiss()
        {
            SparksOff();
        }

        private void SparksOn()
        {
            // SwitchOn and Play run only on the change from off to on.
            if (previousHitState) return;

            sparks.SwitchOn();
            sparks.GetComponent<ParticleSystem>().Play();

            previousHitState = true;
        }

        private void SparksOff()
        {
            sparks.SwitchOff();
            sparks.GetComponent<ParticleSystem>().Stop();

            previousHitState = false;
        }
    }

}
