/*
 * Plays an aura animation as characters select, deselect and use an object, and reports each step
 * through UnityEvents. Start caches the aura's renderer materials with their original alphas and
 * hides the aura; SetCurves then binds both curves to that cached data, so it must run after
 * Start. Select and Use play their curve forwards from its earliest key, DeSelect plays the
 * selection curve backwards from its latest key, and Update advances the shared clock each frame
 * until it leaves the curve's range. Finishing the usage curve fires onUseCompleted and hides the
 * aura.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.Interaction.ObjectUsage.Events;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.ObjectUseage;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.ObjectUsage
{
    /// <summary>
    /// Objects that can be used by characters. This script manages selection, deselection, and usage (activation) of itself
    /// </summary>
    [SelectionBase]
    [MonoDoc("Objects that can be used by characters. This script manages selection, deselection, and usage (activation) of itself")]
    public sealed class UseableObject : MonoBehaviour
    {
        public UseageTypeName useageType;
        public string useVerb = "to Activate";

        public Transform aura;

        public string[] shaderColours;


        public UseableEvents events;

        private UsageCurves selectionCurve;
        private UsageCurves usageCurve;
        private UsageCurves currentCurve;

        private float currentTime;
        private float maxTime, minTime;

        //Postive for going up, neg for down
        private int timeMode;

        private Material[] auraMaterials; //Materials of the default aura renderers
        private float[][] normalAlphas; //Normal alphas the materials should use at max alpha

        private void Start()
        {
            if (aura)
            {
                // Reading .material gives each renderer its own material instance, so fading the
                // aura leaves the shared material asset untouched.
                auraMaterials =
                    aura.GetComponentsInChildren<MeshRenderer>().Select((meshRenderer) => meshRenderer.material).ToArray();
                normalAlphas = new float[auraMaterials.Length][];

                for (int i = 0; i < auraMaterials.Length; i++)
                {
                    var mat = auraMaterials[i];
                    // Alphas are stored per material and per colour property, in shaderColours
                    // order, which is how UsageCurves.Execute indexes them.
                    var alphas = normalAlphas[i] = new float[shaderColours.Length];

                    for (int j = 0; j < shaderColours.Length; j++)
                    {
                        var shaderColour = shaderColours[j];
                        alphas[j] = mat.GetColor(shaderColour).a;
                    }
                }

                SetAura(false);
            }
        }

        private void Update()
        {
            if (timeMode == 0 || currentCurve == null) return;

            currentTime += Time.deltaTime * timeMode;

            // Leaving either end zeroes timeMode so later frames stop advancing, but this frame
            // still applies the curve at the overshot time below.
            if (currentTime < minTime || currentTime > maxTime)
            {
                timeMode = 0;

                // Only a finished usage curve reports completion and hides the aura; a finished
                // selection or deselection leaves the aura as it is.
                if (currentCurve == usageCurve)
                {
                    events.onUseCompleted.Invoke(currentCharacter);

                    SetAura(false);
                }
            }

            // Without an aura no curve data was bound, so the clock still runs and events still
            // fire, but nothing is drawn.
            if (aura)
                currentCurve.Execute(currentTime);
        }

        public void SetCurves(UsageCurves selection, UsageCurves usage)
        {
            selectionCurve = selection;
            usageCurve = usage;

            if (aura)
            {
                selectionCurve.Constructor(aura, auraMaterials, shaderColours, normalAlphas);
                usageCurve.Constructor(aura, auraMaterials, shaderColours, normalAlphas);
            }
        }

        public void Select(GameObject character)
        {
            currentCurve = selectionCurve;
            SetTimes(selectionCurve);

            currentTime = minTime;
            timeMode = 1;

            SetAura(true);

            events.onSelect.Invoke(character);
        }

        public void DeSelect(GameObject character)
        {
            currentCurve = selectionCurve;
            SetTimes(selectionCurve);

            // With a selection curve keyed from 0 to 0.5, Select animates in over half a second
            // and DeSelect runs the same span back from 0.5 to 0.
            currentTime = maxTime;
            timeMode = -1;

            SetAura(true);

            events.onDeSelect.Invoke(character);
        }

        private GameObject currentCharacter;

        public void Use(GameObject character)
        {
            currentCurve = usageCurve;
            SetTimes(usageCurve);

            currentTime = minTime;
            timeMode = 1;

            SetAura(true);

            events.onUse.Invoke(character);
            // This character is what onUseCompleted receives when the usage curve later finishes.
            currentCharacter = character;
        }

        private void SetTimes(UsageCurves curve)
        {
            // Without an aura both bounds stay at zero, so once curves are set the first Update
            // after Use leaves the range and fires onUseCompleted at once.
            if (aura)
            {
                maxTime = curve.GetMax();
                minTime = curve.GetMin();
            }
        }

        private void SetAura(bool value)
        {
            if (aura)
                aura.gameObject.SetActive(value);
        }
    }

    [System.Serializable]
    public class UseableObjectTriggerEvent : UnityEvent<GameObject>
    {
    }

    /// <summary>
    /// Each event receives the character involved; onUseCompleted receives the character from the
    /// most recent Use.
    /// </summary>
    [System.Serializable]
    public class UseableEvents
    {
        public UseableObjectTriggerEvent onSelect;
        public UseableObjectTriggerEvent onUse;
        public UseableObjectTriggerEvent onUseCompleted;
        public UseableObjectTriggerEvent onDeSelect;
    }
}
