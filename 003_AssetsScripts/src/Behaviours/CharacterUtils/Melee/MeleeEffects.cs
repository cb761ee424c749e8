/*
 * Plays the visual side of a melee swing. Attack starts two independent coroutines: one scales,
 * rotates and plays the slash texture animation after the attack's own slashDelay, and the other
 * sends a camera shake impulse after this component's cameraImpulseDelay. Both references are
 * resolved in Start, so GlobalRequirements must already hold its CameraShake by then.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.CharacterUtils;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
    /// <summary>
    /// Plays various effects on melee attacks
    /// </summary>
    [MonoDoc("Plays various effects on melee attacks")]
    public class MeleeEffects : MonoBehaviour
    {
        public Transform slashEffectObject;

        public float cameraImpulseAmplitude;
        public float cameraImpulseSpeed;
        public float cameraImpulseDelay;

        private AnimateTiledTexture slash;
        private Camera.CameraShake cameraShake;

        private void Start()
        {
            slash = slashEffectObject.GetComponent<AnimateTiledTexture>();
            cameraShake = GlobalRequirements.Instance.CameraShake;
        }

        /// <summary>
        /// Plays all effects that accompany a melee attack.
        /// </summary>
        /// <param name="attack">The properties of the attack being played.</param>
        public void Attack(MeleeAttackProperties attack)
        {
            StartCoroutine(PlaySlash(attack.slashDelay, attack));
            StartCoroutine(CameraImpulse(cameraImpulseDelay, attack.cameraImpulseMultiplier));
        }

        private IEnumerator PlaySlash(float delay, MeleeAttackProperties attack)
        {
            // Near-zero delays skip WaitForSeconds, so the slash plays in the same frame that
            // Attack was called.
            if (delay > .001)
            {
                yield return new WaitForSeconds(delay);
            }
            
            // Placement is set before Play so the animation starts already positioned for this
            // attack.
            slash.transform.localScale = attack.slashScale;
            slash.transform.localRotation = Quaternion.Euler(attack.slashRotate);
            slash.Play(false);
        }

        private IEnumerator CameraImpulse(float delay, float multiplier)
        {
            if (delay >= .001)
            {
                yield return new WaitForSeconds(delay);
            }

            // Amplitude scales per attack: an amplitude of 0.5 with a multiplier of 2 gives an
            // impulse amplitude of 1.
            cameraShake.Impulse(cameraImpulseAmplitude * multiplier, cameraImpulseSpeed);
        }
    }
}
