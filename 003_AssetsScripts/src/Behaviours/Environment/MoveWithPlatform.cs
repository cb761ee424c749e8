/*
 * Parents any object whose tag is listed to platformParent while it is inside this trigger, so it
 * rides along with the platform, and restores its remembered parent when it leaves.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment
{
    [MonoDoc("Used to make objects move with a moving platform.")]
    public class MoveWithPlatform : MonoBehaviour
    {
        public Transform platformParent;
        public string[] tags;

        /// <summary>
        /// Holds the parent each collider had on entry, null for root objects; a second entry
        /// overwrites it.
        /// </summary>
        private readonly Dictionary<Collider, Transform> playerParents = new Dictionary<Collider, Transform>();

        void OnTriggerEnter(Collider other)
        {
            if (tags.Contains(other.tag))
            {
                playerParents[other] = other.gameObject.transform.parent;
                other.gameObject.transform.parent = platformParent;
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (tags.Contains(other.tag))
            {
                other.gameObject.transform.parent = playerParents[other];
            }
        }
    }
}
