/*
 * Tracks swimming by entering and leaving trigger colliders tagged Water. Leaving any such trigger
 * clears both flags, even if another Water trigger still overlaps, and IsDiving is only ever
 * cleared here.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
    /// <summary>
    /// Tests player swimming state.
    /// </summary>
    [MonoDoc("Tests player swimming state.")]
    public class WaterTester : MonoBehaviour
    {
        public bool IsSwimming
        {
            get;
            private set;
        }

        public bool IsDiving
        {
            get;
            private set;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Water")
            {
                IsSwimming = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Water")
            {
                IsSwimming = false;
                IsDiving = false;
            }
        }
    }
}
