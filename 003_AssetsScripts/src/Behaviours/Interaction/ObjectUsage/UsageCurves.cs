/*
 * Drives an aura's scale and transparency from two animation curves sampled at one time value.
 * Constructor must be called before Execute, with normalAlphas indexed by material and then colour
 * property in the same order as the materials and shaderColours arrays. Execute applies a uniform
 * scale and scales each stored alpha by the alpha curve.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.ObjectUsage
{
    [Serializable]
    public class UsageCurves
    {
        public AnimationCurve scaleCurve;
        public AnimationCurve alphaCurve;
        private Transform _transform;
        private Material[] _materials;
        private string[] _shaderColours;
        private float[][] _normalAlphas;

        public void Constructor(Transform transform, Material[] materials, string[] shaderColours,
            float[][] normalAlphas)
        {
            _transform = transform;
            _materials = materials;
            _shaderColours = shaderColours;
            _normalAlphas = normalAlphas;
        }

        public void Execute(float time)
        {
            var scale = scaleCurve.Evaluate(time);
            _transform.localScale = Vector3.one*scale;

            var alpha = alphaCurve.Evaluate(time);
            for (int i = 0; i < _materials.Length; i++)
            {
                var mat = _materials[i];
                var normalAlpha = _normalAlphas[i];
                for (int j = 0; j < _shaderColours.Length; j++)
                {
                    string shaderColour = _shaderColours[j];
                    var value = mat.GetColor(shaderColour);
                    var fNormalAlpha = normalAlpha[j];
                    // A stored alpha of 0.6 and a curve value of 0.5 give 0.3, so a curve value of
                    // 1 restores the material's original alpha.
                    value.a = alpha*fNormalAlpha;
                    mat.SetColor(shaderColour, value);
                }
            }
        }

        /// <summary>
        /// GetMin and GetMax span the first and last keys of both curves together, so each curve
        /// needs at least one key.
        /// </summary>
        public float GetMin()
        {
            var scale = scaleCurve[0].time;
            var alpha = alphaCurve[0].time;
            return Mathf.Min(scale, alpha);
        }

        public float GetMax()
        {
            var scale = scaleCurve[scaleCurve.length - 1].time;
            var alpha = alphaCurve[alphaCurve.length - 1].time;
            return Mathf.Max(scale, alpha);
        }
    }
}
