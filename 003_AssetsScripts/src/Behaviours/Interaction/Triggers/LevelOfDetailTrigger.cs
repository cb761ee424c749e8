/*
 * Sorts this object into a distance band from the main camera every updateTime seconds and fires
 * that band's onEnter when the band changes. The camera is captured and polling restarted on each
 * enable, and Unity stops the coroutine when the object is deactivated. Because currentSlot
 * survives disabling, re-enabling inside the same band fires nothing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    public class LevelOfDetailTrigger : MonoBehaviour
    {
        public LODSlot[] slots;

        [Tooltip("If true, the system will wait one frame before performing the intial check. Allows components to initialize themselves.")]
        public bool delayFrame = true;
        private LODSlot currentSlot;
        public float updateTime = 2;

        private Transform cam;

        void OnEnable()
        {
            cam = UnityEngine.Camera.main.transform;
            StartCoroutine(CheckSlotRoutine());
        }

        IEnumerator CheckSlotRoutine()
        {
            if (delayFrame)
                yield return 0;

            while (true)
            {
                CheckSlots();
                yield return new WaitForSeconds(updateTime);
            }
        }

        /// <summary>
        /// Checks what slot currently matches this object and invokes events if it has changed.
        /// </summary>
        void CheckSlots()
        {
            var distance = Vector3.Distance(transform.position, cam.position);
            // Slots are tested in array order and the first match wins, so overlapping ranges
            // resolve to the earlier slot.
            var slot = slots.FirstOrDefault(slot1 => slot1.IsWithinRange(distance));

            if (slot == null)
            {
                Debug.LogError("No slots found!");
                return;
            }

            if (slot != currentSlot)
            {
                currentSlot = slot;
                currentSlot.onEnter.Invoke();
            }
        }
    }

    [System.Serializable]
    public class LODSlot
    {
        public float minDistance;
        public float maxDistance;

        public bool infinityMax;
        public UnityEvent onEnter;

        public bool IsWithinRange(float value)
        {
            if (value < minDistance) return false;
            // Minimum is inclusive and maximum exclusive: range 10 to 20 accepts 10 and 19.9 but
            // not 20, unless infinityMax lifts the upper bound.
            return value < maxDistance || infinityMax;
        }
    }
}
