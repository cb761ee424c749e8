/*
 * Briefly tints every material on this object's renderer toward a goal color along a curve, then
 * restores them. Start looks up the shader property ID, wraps each material with its starting
 * color, and takes the curve's last key time as the duration. Trigger restarts the flash at time
 * zero. Update lerps every color from the curve value and, once time passes the last key, resets
 * them to their start colors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [Serializable]
    public class FlashMaterials : InteractionEvent
    {
        public Color colorGoal;

        public AnimationCurve colorOverTime;

        public string shaderColorName;

        bool flashing;
        float flashTime;
        float maxTime;
        List<MaterialHolder> materials;

        void Start()
        {
            int shaderId = Shader.PropertyToID(shaderColorName);
            materials = new List<MaterialHolder>();
            var renderer = GetComponent<Renderer>();
            foreach (Material mat in renderer.materials)
            {
                materials.Add(new MaterialHolder(mat, shaderId, colorGoal));
            }
            // The duration is the time of the final key; an empty curve throws here.
            maxTime = colorOverTime[colorOverTime.length - 1].time;
        }

        public void Trigger()
        {
            InvokeEvent(() =>
            {
                flashing = true;
                flashTime = 0;
            });
        }

        void Update()
        {
            if (!flashing) return;
            // Evaluated before time advances, so the first frame uses the curve's value at 0.
            float colorVal = colorOverTime.Evaluate(flashTime);
            flashTime += Time.deltaTime;
            foreach (MaterialHolder h in materials)
            {
                h.SetGoalAmmount(colorVal);
            }
            // Checked after the colors are set, so the reset follows the frame that crossed
            // maxTime.
            if(flashTime > maxTime)
            {
                End();
            }
        }

        void End()
        {
            flashing = false;
            foreach (MaterialHolder h in materials) h.Reset();
        }
    }

    class MaterialHolder
    {
        int colorID;
        Material material;
        Color startColor;
        Color colorGoal;

        public MaterialHolder(Material material, int colorID, Color colorGoal)
        {
            this.material = material;
            this.colorID = colorID;
            this.colorGoal = colorGoal;
            startColor = material.GetColor(colorID);
        }
        
        public void SetGoalAmmount(float goalAmmount)
        {
            // A value of 0 keeps the start color and 1 gives the goal. For example, start 0.2,
            // goal 1 and value 0.5 give 0.6. Mathf.Lerp clamps values outside the 0 to 1 range.
            float r = Mathf.Lerp(startColor.r, colorGoal.r, goalAmmount);
            float g = Mathf.Lerp(startColor.g, colorGoal.g, goalAmmount);
            float b = Mathf.Lerp(startColor.b, colorGoal.b, goalAmmount);
            // Only RGB is interpolated; this constructor sets alpha to 1.
            Color c = new Color(r, g, b);
            material.SetColor(colorID, c);
        }

        public void Reset()
        {
            material.SetColor(colorID, startColor);
        }
        
    }
}
