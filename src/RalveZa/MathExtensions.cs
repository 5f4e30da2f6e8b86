using UnityEngine;

namespace RalveZa
{
    public static class MathExtensions
    {
        /// <summary>
        /// The point of bounds nearest to point: each axis is held between the bounds' min and max.
        /// </summary>
        public static Vector3 Clamp(this Vector3 point, Bounds bounds)
        {
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            return new Vector3(
                Mathf.Clamp(point.x, min.x, max.x),
                Mathf.Clamp(point.y, min.y, max.y),
                Mathf.Clamp(point.z, min.z, max.z));
        }

        /// <summary>
        /// The same vector with its z replaced.
        /// </summary>
        public static Vector3 SetZ(this Vector3 vector, float z)
        {
            vector.z = z;
            return vector;
        }
    }
}
