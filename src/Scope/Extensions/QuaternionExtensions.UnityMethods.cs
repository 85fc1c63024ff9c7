using UnityEngine;

namespace Scope.Extensions
{
    public static class QuaternionExtensions
    {
        /// <summary>
        /// Repairs any broken (NaN or Inf) or zero-length quaternion and normalizes it if it isn't already.
        /// Returns an identity quaternion for quaternions that can't be repaired.
        /// </summary>
        /// <param name="q">The quaternion to repair and/or normalize.</param>
        /// <returns>A quaternion that is ready to use as a rotation in Unity.</returns>
        public static Quaternion RepairAndNormalize(this Quaternion q)
        {
            // NaN or infinite components cannot be normalized meaningfully, so they go straight to
            // identity.
            bool hasBadValues = float.IsNaN(q.x) || float.IsInfinity(q.x) ||
                                float.IsNaN(q.y) || float.IsInfinity(q.y) ||
                                float.IsNaN(q.z) || float.IsInfinity(q.z) ||
                                float.IsNaN(q.w) || float.IsInfinity(q.w);

            var v = new Vector4(q.x, q.y, q.z, q.w);

            // Check for empty or broken quaternions, which we can't repair
            if (hasBadValues || Mathf.Approximately(0.0f, v.sqrMagnitude))
            {
                // This also covers near-zero length, which has no direction to normalize toward.
                return Quaternion.identity; // Provide an identity quaternion
            }

            // Example: (0, 0, 0, 2) becomes (0, 0, 0, 1). A unit quaternion comes back unchanged
            // within float rounding.
            Vector4 normalized = v.normalized;

            // Return a fixed and normalized quaternion which can be used as a rotation in Unity
            return new Quaternion(normalized.x,normalized.y,normalized.z,normalized.w);
        }
    }
}
