/*
 * Implements Poolable by mapping activation onto the GameObject's own active flag; IsActive reads
 * activeSelf, so an inactive parent does not make this report inactive.
 */
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities
{
    [MonoDoc("Lets a plain GameObject be pooled. It goes back to its pool once it is deactivated.")]
    public class PoolableGameObject : MonoBehaviour, Poolable
    {
        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }

        public Transform GetTransform()
        {
            return transform;
        }
    }
}
