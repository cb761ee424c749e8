using UnityEngine;

namespace Assets.Scripts.Other.Utilities
{
    public static class ExtraPhysics
    {
        /// <summary>
        /// Sweeps a sphere from one point to another
        /// </summary>
        /// <returns>Everything the sphere touches on the way</returns>
        public static RaycastHit[] SphereCastAll(Vector3 from, Vector3 to, float radius, LayerMask mask, bool drawDebug)
        {
            Vector3 path = to - from;
            if (drawDebug)
            {
                Debug.DrawLine(from, to);
            }
            return Physics.SphereCastAll(new Ray(from, path), radius, path.magnitude, mask.value);
        }
    }
}
