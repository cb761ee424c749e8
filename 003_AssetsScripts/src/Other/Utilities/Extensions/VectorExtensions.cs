/*
 * Vector helpers: a component-wise product reduced to 2D, a random turn of a direction within an
 * angle set by accuracy, and copies with one axis replaced.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Utilities.Extensions
{
    public static class VectorExtensions
    {
        /// <returns>(a.x * b.x, a.y * b.y)</returns>
        public static Vector2 MultiplyValues(this Vector3 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        /// <summary>
        /// Turns the direction by a random angle, keeping its length.
        /// </summary>
        /// <param name="accuracy">1 is accurate, 0 is random</param>
        public static Vector3 RandomizeDirection(this Vector3 direction, float accuracy)
        {
            // Example: an accuracy of 0.75 allows at most (1 - 0.75) * 180 = 45 degrees of turn.
            // Values outside 0–1 are clamped first.
            float maxAngle = (1 - Mathf.Clamp01(accuracy)) * 180f;
            Vector3 randomVector = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            // The cross product is perpendicular to the direction, so rotating about it turns the
            // direction without changing its length.
            Vector3 axis = Vector3.Cross(direction, randomVector);
            // The axis is zero for a zero direction, or when the random vector is zero or parallel
            // to the direction; the direction is then returned unturned.
            if (axis == Vector3.zero)
            {
                return direction;
            }
            return Quaternion.AngleAxis(Random.Range(0f, maxAngle), axis) * direction;
        }

        public static Vector3 SetX(this Vector3 vector, float x)
        {
            // Vector3 is a struct passed by value, so only the returned copy changes.
            vector.x = x;
            return vector;
        }

        public static Vector3 SetY(this Vector3 vector, float y)
        {
            vector.y = y;
            return vector;
        }
    }
}
