using System;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers.Beam
{
    /// <summary>
    /// Charge-up effect of a beam: shown while charging; after the charge time it hides itself and calls back so the ray fires.
    /// </summary>
    public class BeamPulseController : MonoBehaviour
    {
        private Action onCharged;
        private float chargeTime;
        private float elapsed;
        private bool pulsing;

        public void BeginPulse(Action onCharged, float chargeTime)
        {
            gameObject.SetActive(true);
            this.onCharged = onCharged;
            this.chargeTime = chargeTime;
            elapsed = 0;
            pulsing = true;
        }

        public void Cancel()
        {
            pulsing = false;
            onCharged = null;
            gameObject.SetActive(false);
        }

        void Update()
        {
            if (!pulsing) return;

            elapsed += Time.deltaTime;
            if (elapsed < chargeTime) return;

            Action charged = onCharged;
            Cancel();
            if (charged != null) charged();
        }
    }
}
