/*
 * Builds an AnimationCurve for an easing type, optionally reversed; reversed defaults to false.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
    public interface IEasedAnimationCurveBuilder
    {
        AnimationCurve Build(TimeLineEasingType easingType, bool reversed = false);
    }
}
