using UnityEngine;

namespace Assets.Scripts.Other.Utilities
{
    public static class GameMath
    {
        /// <returns>The y angle (degrees) that faces from one position towards the other on the ground plane</returns>
        public static float FlatAngleToPosition(Vector3 from, Vector3 to)
        {
            return Mathf.Atan2(to.x - from.x, to.z - from.z) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// The points on the circle of the given radius around the origin that are separation away from the point
        /// ray (which lies on that circle)
        /// </summary>
        /// <returns>The two points, or null if there are none</returns>
        public static Vector2[] GetCircleIntersections(float radius, Vector2 ray, float separation)
        {
            float distance = ray.magnitude;
            if (distance < 1e-5f || separation > radius + distance || separation < Mathf.Abs(radius - distance))
            {
                return null;
            }

            float along = (radius * radius - separation * separation + distance * distance) / (2 * distance);
            float across = Mathf.Sqrt(Mathf.Max(0, radius * radius - along * along));
            Vector2 direction = ray / distance;
            Vector2 normal = new Vector2(-direction.y, direction.x);
            Vector2 middle = direction * along;

            return new[] { middle + normal * across, middle - normal * across };
        }

        /// <returns>The component-wise product</returns>
        public static Vector3 MultiplyAxis(Vector3 a, Vector3 b)
        {
            return Vector3.Scale(a, b);
        }

        /// <summary>
        /// Maps a value linearly from one range onto another, clamped to the target range
        /// </summary>
        public static float Map(float value, float fromMin, float fromMax, float toMin, float toMax)
        {
            return Mathf.Lerp(toMin, toMax, Mathf.InverseLerp(fromMin, fromMax, value));
        }

        /// <returns>The distance from the point to the line segment a-b</returns>
        public static float MinDistToLine(Vector3 a, Vector3 b, Vector3 point)
        {
            Vector3 line = b - a;
            float lengthSquared = line.sqrMagnitude;
            float t = lengthSquared > 0 ? Mathf.Clamp01(Vector3.Dot(point - a, line) / lengthSquared) : 0;
            return Vector3.Distance(point, a + line * t);
        }

        /// <returns>The launch velocity that lands a thrown body on the target when fired at the given angle (degrees) above the ground</returns>
        public static Vector3 CalculateTrajectoryVector(Vector3 from, Vector3 to, float angle)
        {
            Vector3 direction = to - from;
            float height = direction.y;
            direction.y = 0;
            float distance = direction.magnitude;
            float radians = angle * Mathf.Deg2Rad;

            direction.y = distance * Mathf.Tan(radians);
            distance += height / Mathf.Tan(radians);

            float speedSquared = distance * Physics.gravity.magnitude / Mathf.Sin(2 * radians);
            return Mathf.Sqrt(Mathf.Max(0, speedSquared)) * direction.normalized;
        }
    }
}
