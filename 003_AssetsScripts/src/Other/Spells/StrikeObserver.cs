/*
 * A contract for reacting to strikes on a Collider. CanStrike answers whether a victim may be
 * struck, and single or continuous strikes receive a position, a direction and a damage
 * multiplier.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Spells
{
    public interface StrikeObserver
    {
        bool CanStrike(Collider victim);

        void SingleStrike(Vector3 position, Vector3 direction, Collider victim, float damageMultiplier);

        void ContinuousStrike(Vector3 position, Vector3 direction, Collider victim, float damageMultiplier);
    }
}
