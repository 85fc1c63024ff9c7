/*
 * Turns a TimeLineEasingType into a Unity AnimationCurve over time 0 to 1. Linear, and any value
 * without its own case, returns a two-key straight line. Every other type picks a nested easing
 * function, which GenerateCurve samples at 100 evenly spaced times, smooths and clamps at both
 * ends. The reversed flag samples the function at 1 - t, so a curve that rose from 0 to 1 falls
 * from 1 to 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class EasedAnimationCurveBuilder : IEasedAnimationCurveBuilder
    {
        /// <summary>
        /// The spacing between keys is 1/(KEYFRAME_COUNT - 1), here 1/99, so the first key lands on
        /// 0 and the last on 1.
        /// </summary>
        const int KEYFRAME_COUNT = 100;

        public AnimationCurve Build(TimeLineEasingType easingType, bool reversed = false)
        {
            Func<float, float> function;

            switch (easingType)
            {
                case TimeLineEasingType.EaseInQuad:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quadratic.In;
                    break;

                case TimeLineEasingType.EaseOutQuad:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quadratic.Out;
                    break;

                case TimeLineEasingType.EaseInOutQuad:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quadratic.InOut;
                    break;

                case TimeLineEasingType.EaseInCubic:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Cubic.In;
                    break;

                case TimeLineEasingType.EaseOutCubic:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Cubic.Out;
                    break;

                case TimeLineEasingType.EaseInOutCubic:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Cubic.InOut;
                    break;

                case TimeLineEasingType.EaseInQuart:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quartic.In;
                    break;

                case TimeLineEasingType.EaseOutQuart:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quartic.Out;
                    break;

                case TimeLineEasingType.EaseInOutQuart:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quartic.InOut;
                    break;

                case TimeLineEasingType.EaseInQuint:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quintic.In;
                    break;

                case TimeLineEasingType.EaseOutQuint:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quintic.Out;
                    break;

                case TimeLineEasingType.EaseInOutQuint:
                    function = EasedAnimationCurveBuilder.EasingFunctions.Quintic.InOut;
                    break;

                case TimeLineEasingType.PingPong:
                    function = EasedAnimationCurveBuilder.EasingFunctions.PingPong;
                    break;

                // Any enum value with no case of its own plays as linear rather than throwing.
                case TimeLineEasingType.Linear:
                default:
                    // Handle linear as a special case since it's so easy :)
                    return reversed ? AnimationCurve.Linear(0f, 1f, 1f, 0f) : AnimationCurve.Linear(0f, 0f, 1f, 1f);
            }

            return GenerateCurve(function, reversed);
        }

        private AnimationCurve GenerateCurve(Func<float, float> function, bool reversed)
        {
            var keyFrames = new List<Keyframe>();
            for (var i = 0; i < KEYFRAME_COUNT; i++)
            {
                // The float cast prevents integer division; i = 33 gives 33/99 = 0.333.
                var currT = i / (float) (KEYFRAME_COUNT - 1);
                // Reversing changes only the value, not the key time: EaseInQuad reversed gives
                // the key at t = 0.25 the value (1 - 0.25)^2 = 0.5625. PingPong is symmetric, so
                // reversing it yields the same curve.
                var func = function(reversed ? 1 - currT : currT);
                var kf = new Keyframe(currT, func);
                keyFrames.Add(kf);
            }

            var anim = new AnimationCurve(keyFrames.ToArray());

            // Calculate tangents
            for (var i = 0; i < anim.length; i++)
            {
                // Gives each key matching in and out tangents so playback has no kinks between
                // samples; this also rounds PingPong's sharp peak at 0.5.
                anim.SmoothTangents(i, 0);
            }

            // Evaluate out of bounds using the closest point
            anim.postWrapMode = WrapMode.ClampForever;
            anim.preWrapMode = WrapMode.ClampForever;

            return anim;
        }

        /// <summary>
        /// Each function maps a progress k, expected in 0 to 1, to an eased value. Several reassign
        /// k inside an expression, so later terms in that expression see the changed k.
        /// </summary>
        class EasingFunctions
        {
            /// Modeled after the line y = x
            public static float Linear(float k)
            {
                return k;
            }

            /// Modeled after the scalene triangle y = 2x for x = [0,0.5] and y = 2(1-x) for x = [0.5,1]
            public static float PingPong(float k)
            {
                // Rises then falls: k = 0.25 and k = 0.75 both give 0.5, k = 0.5 peaks at 1, and
                // both ends give 0.
                if (k < 0.5f) return k * 2f;
                return (1f - k) * 2f;
            }

            /// Modeled after the parabola y = x^2
            public static class Quadratic
            {
                public static float In(float k)
                {
                    return k * k;
                }

                /// Modeled after the parabola y = -x^2 + 2x
                public static float Out(float k)
                {
                    // k(2 - k) is the -x^2 + 2x form; k = 0.5 gives 0.75.
                    return k * (2f - k);
                }

                /// Modeled after the piecewise quadratic
                /// y = (1/2)((2x)^2)             ; [0, 0.5)
                /// y = -(1/2)((2x-1)*(2x-3) - 1) ; [0.5, 1]
                public static float InOut(float k)
                {
                    // The condition doubles k in place, so the return below works on the doubled
                    // value: k = 0.75 becomes 1.5, then 0.5, and -0.5 * (0.5 * -1.5 - 1) = 0.875.
                    if ((k *= 2f) < 1f) return 0.5f * k * k;
                    return -0.5f * ((k -= 1f) * (k - 2f) - 1f);
                }
            }

            /// Modeled after the cubic y = x^3
            public static class Cubic
            {
                public static float In(float k)
                {
                    return k * k * k;
                }

                /// Modeled after the cubic y = (x - 1)^3 + 1
                public static float Out(float k)
                {
                    // The pre-decrement shifts k by -1 before the products: k = 0.5 becomes -0.5,
                    // cubed to -0.125, for a result of 0.875.
                    return 1f + (--k) * k * k;
                }

                /// Modeled after the piecewise cubic
                /// y = (1/2)((2x)^3)       ; [0, 0.5)
                /// y = (1/2)((2x-2)^3 + 2) ; [0.5, 1]
                public static float InOut(float k)
                {
                    if ((k *= 2f) < 1f) return 0.5f * k * k * k;
                    // After doubling, k -= 2 gives the (2x - 2) form; k = 0.75 yields 0.5 *
                    // ((-0.5)^3 + 2) = 0.9375.
                    return 0.5f * ((k -= 2f) * k * k + 2f);
                }
            }

            /// Modeled after the quartic x^4
            public static class Quartic
            {
                public static float In(float k)
                {
                    return k * k * k * k;
                }

                /// Modeled after the quartic y = 1 - (x - 1)^4
                public static float Out(float k)
                {
                    return 1f - (--k) * k * k * k;
                }

                /// Modeled after the piecewise quartic
                /// y = (1/2)((2x)^4)        ; [0, 0.5)
                /// y = -(1/2)((2x-2)^4 - 2) ; [0.5, 1]
                public static float InOut(float k)
                {
                    if ((k *= 2f) < 1f) return 0.5f * k * k * k * k;
                    // k = 0.75 becomes 1.5, then -0.5, and -0.5 * (0.0625 - 2) = 0.96875.
                    return -0.5f * ((k -= 2f) * k * k * k - 2f);
                }
            }

            /// Modeled after the quintic y = x^5
            public static class Quintic
            {
                public static float In(float k)
                {
                    return k * k * k * k * k;
                }

                /// Modeled after the quintic y = (x - 1)^5 + 1
                public static float Out(float k)
                {
                    return 1f + (--k) * k * k * k * k;
                }

                /// Modeled after the piecewise quintic
                /// y = (1/2)((2x)^5)       ; [0, 0.5)
                /// y = (1/2)((2x-2)^5 + 2) ; [0.5, 1]
                public static float InOut(float k)
                {
                    if ((k *= 2f) < 1f) return 0.5f * k * k * k * k * k;
                    return 0.5f * ((k -= 2f) * k * k * k * k + 2f);
                }
            }

            /// Modeled after quarter-cycle of sine wave
            public static class Sinusoidal
            {
                public static float In(float k)
                {
                    // k = 0 gives 1 - cos 0 = 0, and k = 1 gives 1 - cos(pi/2) = 1.
                    return 1f - Mathf.Cos(k * Mathf.PI / 2f);
                }

                /// Modeled after quarter-cycle of sine wave (different phase)
                public static float Out(float k)
                {
                    return Mathf.Sin(k * Mathf.PI / 2f);
                }

                /// Modeled after half sine wave
                public static float InOut(float k)
                {
                    return 0.5f * (1f - Mathf.Cos(Mathf.PI * k));
                }
            }

            public static class Exponential
            {
                public static float In(float k)
                {
                    // 1024 is 2^10, so this is 2^(10(k - 1)); k = 0 would give 1/1024 rather than
                    // 0, so the guard returns an exact 0.
                    return k == 0f ? 0f : Mathf.Pow(1024f, k - 1f);
                }

                public static float Out(float k)
                {
                    // The guard gives an exact 1, since 1 - 2^-10 is only about 0.999.
                    return k == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * k);
                }

                /// Modeled after the piecewise exponential
                /// y = (1/2)2^(10(2x - 1))         ; [0,0.5)
                /// y = -(1/2)*2^(-10(2x - 1))) + 1 ; [0.5,1]
                public static float InOut(float k)
                {
                    if (k == 0f) return 0f;
                    if (k == 1f) return 1f;
                    // After doubling, k = 0.75 becomes 1.5, and the second branch gives 0.5 * (2 -
                    // 2^-5) = 0.984375.
                    if ((k *= 2f) < 1f) return 0.5f * Mathf.Pow(1024f, k - 1f);
                    return 0.5f * (-Mathf.Pow(2f, -10f * (k - 1f)) + 2f);
                }
            }

            /// Modeled after shifted quadrant IV of unit circle
            public static class Circular
            {
                public static float In(float k)
                {
                    // k = 0.6 gives 1 - sqrt(0.64) = 0.2. Inputs outside [-1, 1] make the root's
                    // argument negative and yield NaN.
                    return 1f - Mathf.Sqrt(1f - k * k);
                }

                /// Modeled after shifted quadrant II of unit circle
                public static float Out(float k)
                {
                    // The pre-decrement makes k - 1 the squared term: k = 0.4 becomes -0.6, and
                    // sqrt(1 - 0.36) = 0.8.
                    return Mathf.Sqrt(1f - (--k) * k);
                }

                /// Modeled after the piecewise circular function
                /// y = (1/2)(1 - sqrt(1 - 4x^2))           ; [0, 0.5)
                /// y = (1/2)(sqrt(-(2x - 3)*(2x - 1)) + 1) ; [0.5, 1]
                public static float InOut(float k)
                {
                    if ((k *= 2f) < 1f) return -0.5f * (Mathf.Sqrt(1f - k * k) - 1);
                    // The unary minus applies to the shifted k, giving 1 - (k - 2)^2 under the
                    // root: k = 0.7 becomes 1.4, then -0.6, and 0.5 * (sqrt(0.64) + 1) = 0.9.
                    return 0.5f * (Mathf.Sqrt(-(k -= 2f) * k + 1f) + 1f);
                }
            }

            public static class Elastic
            {
                public static float In(float k)
                {
                    if (k == 0) return 0f;
                    if (k == 1) return 1f;
                    // The Pow argument is evaluated before the Sin argument, so k -= 1 there also
                    // shifts the k that Sin sees. The guards return the endpoints exactly.
                    return -Mathf.Pow(2f, 10f * (k -= 1f)) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f);
                }

                public static float Out(float k)
                {
                    if (k == 0f) return 0f;
                    if (k == 1f) return 1f;
                    return Mathf.Pow(2f, -10f * k) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f) + 1f;
                }

                public static float InOut(float k)
                {
                    if ((k *= 2f) < 1f) return -0.5f * Mathf.Pow(2f, 10f * (k -= 1f)) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f);
                    return Mathf.Pow(2f, -10f * (k -= 1f)) * Mathf.Sin((k - 0.1f) * (2f * Mathf.PI) / 0.4f) * 0.5f + 1f;
                }
            }

            public static class Back
            {
                static float s = 1.70158f;
                static float s2 = 2.5949094f;

                public static float In(float k)
                {
                    // In(0) = 0 and In(1) = (s + 1) - s = 1, but in between the value dips below
                    // 0: In(0.2) = 0.04 * (0.540 - 1.702), about -0.046.
                    return k * k * ((s + 1f) * k - s);
                }

                public static float Out(float k)
                {
                    // The pre-decrement mirrors In, so Out rises above 1, for example Out(0.8) is
                    // about 1.046, before settling at exactly 1 for k = 1.
                    return 1f + (--k) * k * ((s + 1f) * k + s);
                }

                public static float InOut(float k)
                {
                    // At k = 0.5 the second branch runs with k = -1 and gives 0.5 * (-1 + 2) =
                    // 0.5, where the first half ends.
                    if ((k *= 2f) < 1f) return 0.5f * (k * k * ((s2 + 1f) * k - s2));
                    return 0.5f * ((k -= 2f) * k * ((s2 + 1f) * k + s2) + 2f);
                }
            }

            public static class Bounce
            {
                public static float In(float k)
                {
                    // Reflects Out in both axes, so the bounces come at the start.
                    return 1f - Out(1f - k);
                }

                public static float Out(float k)
                {
                    // 7.5625 is 2.75 squared, so this first arc reaches exactly 1 at k = 1/2.75.
                    // Each later arc is a narrower parabola whose low point is 0.75, 0.9375 and
                    // then 0.984375.
                    if (k < (1 / 2.75f))
                    {
                        return 7.5625f * k * k;
                    }

                    if (k < (2 / 2.75f))
                    {
                        return 7.5625f * (k -= (1.5f / 2.75f)) * k + 0.75f;
                    }

                    if (k < (2.5f / 2.75f))
                    {
                        return 7.5625f * (k -= (2.25f / 2.75f)) * k + 0.9375f;
                    }

                    // At k = 1 the offset leaves 0.125/2.75, whose square times 7.5625 is
                    // 0.015625, so the result is exactly 1.
                    return 7.5625f * (k -= (2.625f / 2.75f)) * k + 0.984375f;
                }

                /// Modeled after the piecewise bouncing (exponentially damped parabolic bounces) function
                public static float InOut(float k)
                {
                    // Compresses In into the first half and Out into the second, each scaled to
                    // half height.
                    if (k < 0.5f) return In(k * 2f) * 0.5f;
                    return (Out(k * 2f - 1f) * 0.5f + 0.5f);
                }
            }
        }
    }
}
