/*
 * Record the source colors before LerpColors blends toward a target; ResetInitialColors restores
 * them.
 */
using UnityEngine;

namespace Scope
{
    public interface IColorAnimationStrategy
    {
        void RecordLerpSourceColors();
        void LerpColors(Color targetColor, float factor);
        void ResetInitialColors();
    }
}
