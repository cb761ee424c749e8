/*
 * Pooled marker for a burrow. When EndBurrow is called while it is active, it strikes each
 * strikeable entity hit box within strikeRadius, casts its child upward and deactivates.
 */
using System.Linq;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers.Burrow
{
    /// <summary>
    /// Marker moved along with a burrowing mesh bubble. When the bubble arrives (EndBurrow) it strikes
    /// everything within strikeRadius, casts its child upwards and deactivates.
    /// </summary>
    public class BurrowController : SpellController, Poolable
    {
        public float strikeRadius = 1.5f;

        private bool isActive;

        public void EndBurrow()
        {
            if (!isActive) return;

            Vector3 position = transform.position;
            // Only colliders with an EntityHitBox that strikeObserver accepts count as victims.
            Collider[] victims = Physics.OverlapSphere(position, strikeRadius)
                .Where(c => c.GetComponent<EntityHitBox>() != null && strikeObserver.CanStrike(c))
                .ToArray();

            // With no victims, one strike with a null collider still marks the arrival; otherwise
            // each victim gets its own strike.
            if (victims.Length == 0)
            {
                strikeObserver.SingleStrike(position, Vector3.up, null, 1f);
            }
            foreach (Collider victim in victims)
            {
                strikeObserver.SingleStrike(position, Vector3.up, victim, 1f);
            }

            // The child is cast straight up from the arrival point.
            CastChild(position, Vector3.up);

            Deactivate();
        }

        public void Activate()
        {
            isActive = true;
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            isActive = false;
            gameObject.SetActive(false);
        }

        public bool IsActive()
        {
            return isActive;
        }

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
