/*
 * Drives a Light's intensity each frame. When flickering, intensity is Perlin noise times
 * multiplier, clamped to min..max; otherwise it is 1. That value is then scaled by a switch factor
 * that eases toward 1 or 0 at switchSpeed per second. Once switched off and faded below 0.01, the
 * light is zeroed and its object deactivated. An optional LensFlare follows the same brightness
 * times flareMultiplier.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Effects {
    /// <summary>
    /// Flickers a light component using perlin noise.
    /// </summary>
    [RequireComponent (typeof(Light))]
    [MonoDoc ("Flickers a light component using perlin noise.")]
    public class LightController : MonoBehaviour {

        /// <summary>
        /// Brightness multiplier applied after perlin noise
        /// </summary>
        [Tooltip("Brightness multiplier applied after perlin noise")]
        public float multiplier = 2.0f;

        /// <summary>
        /// Clamp minimum brightness
        /// </summary>
        [Tooltip("Clamp minimum brightness")]
        public float min = 0.1f;

        /// <summary>
        /// Clamp maximum brightness
        /// </summary>
        [Tooltip("Clamp maximum brightness")]
        public float max = 0.8f;

        public bool shouldFlicker;

        /// <summary>
        /// Lerp speed at switch a light is switched on or off
        /// </summary>
        [Tooltip("Lerp speed at switch a light is switched on or off")]
        public float switchSpeed = 0.5f;
        

        public float flareMultiplier;
        public float perlinSpeed = 20.0f;

        private float perlinOffset;
        /// <summary>
        /// Fade factor between 0 and 1. It starts at 0 while lightOn starts true, so a light fades
        /// in from dark on its first frames.
        /// </summary>
        private float switchMultiplier;

        private Light pointLight;
        private LensFlare flare;

        private bool lightOn = true;

        private void Start() {
            pointLight = GetComponent<Light>();
            flare = GetComponent<LensFlare>();
        }

        private void Update() {

            float clampedTargetPerlin = 1;
            var targetPerlin = 1f;
            if (shouldFlicker) {
                // Sampling noise along one axis with an advancing offset gives a smooth random
                // curve. For example, noise 0.3 times multiplier 2 gives 0.6, which lies inside
                // the default 0.1 to 0.8 clamp.
                targetPerlin = Mathf.PerlinNoise(0, perlinOffset) * multiplier;
                clampedTargetPerlin = Mathf.Clamp(targetPerlin, min, max);

                perlinOffset += perlinSpeed * Time.deltaTime;
            }
            
            var lightOnValue = lightOn ? 1 : 0;

            // For example, switchSpeed 0.5 means a full fade from 0 to 1 takes two seconds.
            switchMultiplier = Mathf.MoveTowards(switchMultiplier, lightOnValue, switchSpeed * Time.deltaTime);
            clampedTargetPerlin *= switchMultiplier;

            if (!lightOn && clampedTargetPerlin < 0.01f) {
                pointLight.intensity = 0;
                // Deactivating the object also stops Update, so only SwitchOn or TurnFullOn bring
                // the light back.
                gameObject.SetActive(false);
            }
            else {
                pointLight.intensity = clampedTargetPerlin;

                if (flare) {
                    flare.brightness = clampedTargetPerlin * flareMultiplier;
                }
            }
        }

        public void TurnFullOn() {
            switchMultiplier = 1;
            lightOn = true;
            gameObject.SetActive(true);
        }

        public void TurnFullOff() {
            switchMultiplier = 0;
            lightOn = false;
            gameObject.SetActive(false);
        }

        public void SwitchOn() {
            lightOn = true;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Only clears the flag. Update then fades the light and deactivates the object once it is
        /// nearly dark.
        /// </summary>
        public void SwitchOff() {
            lightOn = false;
        }
    }
}
