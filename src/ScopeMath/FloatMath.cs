/*
 * Float helpers for snapping values to a step and wrapping angles.
 */
using UnityEngine;

namespace ScopeMath
{
    public static class FloatMath
    {
        public static float RoundByFactor(float value, float factor)
        {
            // 7.3 with factor 0.5 gives 7.5.
            return Mathf.Round(value / factor) * factor;
        }

        public static float NormalizeAngleFromNegative180To180(float angle)
        {
            // % keeps the sign: 370 gives 10, 270 gives -90, -540 gives -180.
            angle %= 360;
            if (angle > 180)
                return angle - 360;
            if (angle < -180)
                return angle + 360;
            return angle;
        }

        public static float LerpWithRounding(float min, float max, float fraction, float roundingFactor)
        {
            return RoundByFactor(Mathf.Lerp(min, max, fraction), roundingFactor);
        }
    }
}
