/*
 * Copies chosen parts of a creator's world position, world rotation and local scale onto a target,
 * first reparenting the target when a parent is set; by default it copies position and rotation
 * but not scale.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Serializable.Utilities
{
    [Serializable]
    public class TransformInheritor
    {
        public Transform parent;
        public bool inheritScale;
        public bool inheritPosition = true;
        public bool inheritRotation = true;

        public void ApplyTransform(Transform target, Transform creator)
        {
            if (parent)
                target.parent = parent;

            if (inheritPosition)
                target.position = creator.position;

            if (inheritRotation)
                target.rotation = creator.rotation;

            if (inheritScale)
                target.localScale = creator.localScale;
        }
    }
}
