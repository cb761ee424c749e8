/*
 * At Start, replaces only the flagged components of this object's world Euler angles with those
 * from angle: rotation (10,20,30) with only y set and angle.y 90 becomes (10,90,30).
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment
{
    [MonoDoc("Used to make several objects face the same world direction on play.")]
    [NearObsolete("Function will be replaced by trigger-action system")]
    public class SetAngleOnPlay : MonoBehaviour
    {
        public bool x = false;
        public bool y = false;
        public bool z = false;
        public Vector3 angle;

        private void Start()
        {
            var before = transform.eulerAngles;
            if (x) before.x = angle.x;
            if (y) before.y = angle.y;
            if (z) before.z = angle.z;
            transform.eulerAngles = before;
        }
    }
}
