using System;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities
{
    /// <summary>
    /// Passes the collisions and trigger entries of its GameObject on to an action elsewhere
    /// </summary>
    [MonoDoc("Passes collisions and trigger entries of its object on to another script. Added by code.")]
    public class CollisionRelay : MonoBehaviour
    {
        public Action<Collider> onEnter;

        private void OnTriggerEnter(Collider other)
        {
            onEnter(other);
        }

        private void OnCollisionEnter(Collision collision)
        {
            onEnter(collision.collider);
        }
    }

    public static class CollisionRelayExtensions
    {
        /// <summary>
        /// Calls onEnter with the other collider whenever something hits or enters the GameObject's colliders
        /// </summary>
        public static CollisionRelay AddToObject(this GameObject gameObject, Action<Collider> onEnter)
        {
            CollisionRelay relay = gameObject.AddComponent<CollisionRelay>();
            relay.onEnter = onEnter;
            return relay;
        }
    }
}
