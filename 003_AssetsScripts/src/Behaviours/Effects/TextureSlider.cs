/*
 * Keeps texture tiling tied to the object's world scale and scrolls the texture offset over time.
 * Each frame the tiling comes from the lossy scale and scaleTiling via MultiplyValues. Half the
 * change in tiling since the last frame is added to the offset along with the scroll, which shifts
 * the texture as tiling changes.
 */
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Effects {
    /// <summary>
    /// Allows a texture to tile across an object, maintaining its size even as the object is scaled.
    /// </summary>
    [MonoDoc ("Allows a texture to tile across an object, maintaining its size even as the object is scaled.")]
    public class TextureSlider : MonoBehaviour {

        public Vector2 scaleTiling;
        public Vector2 offsetSpeed;

        public string propertyName = "_MainTex";

        private Renderer textureRenderer;
        private Vector2 previousTiling;

        private void Start() {
            textureRenderer = GetComponent<Renderer>();
            previousTiling = transform.lossyScale.MultiplyValues(scaleTiling);
        }

        private void Update() {

            Vector2 newTiling = transform.lossyScale.MultiplyValues(scaleTiling);
            var diff = previousTiling - newTiling;
            // Using material gives this renderer its own material instance, so other objects
            // sharing the material are unaffected.
            textureRenderer.material.SetTextureScale(propertyName, newTiling);
            previousTiling = newTiling;

            diff *= 0.5f;

            var slide = textureRenderer.material.GetTextureOffset(propertyName);
            slide += offsetSpeed * Time.deltaTime;
            textureRenderer.material.SetTextureOffset(propertyName, slide + diff);
        }
    }
}
