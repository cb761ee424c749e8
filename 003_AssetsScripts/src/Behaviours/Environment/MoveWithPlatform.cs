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

        private Transform playerParent;

        void OnTriggerEnter(Collider other)
        {
            if (tags.Contains(other.tag))
            {
                playerParent = other.gameObject.transform.parent;
                other.gameObject.transform.parent = platformParent;
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (tags.Contains(other.tag))
            {
                other.gameObject.transform.parent = playerParent;
            }
        }
    }
}
