/*
 * Inspector settings for an automatic high jump check: a sphere cast's origin, layers, distance
 * and radius, plus an angle threshold.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Serializable.Player
{
    [Serializable]
    public class AutoHighJumpProperties
    {
        public Transform sphereCastMountPoint;
        public LayerMask sphereCastLayerMask;
        public float sphereCastDistance = 5f;
        public float sphereCastRadius = 0.5f;

        [Tooltip("Angle to be considered jumping towards an object")]
        public float angle = 80f;
    }
}
