/*
 * Builds a CascadingColorAnimation from an ObjectColorFragment by parsing the fragment's hex
 * target color, and passes the injected time provider to each animation.
 */
using Scope.Core;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="CascadingColorAnimation"/> with a <see cref="ITimeLineFragment"/>
    /// </summary>
    public class CascadingColorAnimationBuilder : IScopeAnimationBuilder
    {
        private readonly ITimeProvider timeProvider;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is ObjectColorFragment;
        }

        public CascadingColorAnimationBuilder(ITimeProvider timeProvider)
        {
            this.timeProvider = timeProvider ?? throw new ArgumentNullException(nameof(timeProvider));
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var fr = (ObjectColorFragment) fragment;
            // Pulse mode depends on the bundle's data version: 4 or lower gives a plain animation,
            // 5 and above a pulsing one.
            var anim = new CascadingColorAnimation(timeProvider){ IsPulseAnimation = dataVersion >= 5};
            if (TryGetColorForHexValue(fr.HexTargetValue, out var clr))
            {
                // The gamma form of the parsed color is stored, not the parsed value itself.
                anim.Color = clr.gamma;
                return Task.FromResult((ScopeAnimation) anim);
            }

            throw new FailedToCreateTimelineFragmentException($"Failed to parse hex color {fr.HexTargetValue}", nodeId, fragment);
        }

        private bool TryGetColorForHexValue(string hexValue, out Color color)
        {
            // A leading # is added, so the value is parsed as a hex code, for example ff8800
            // becoming #FF8800. A value that is not valid hex makes Build throw.
            return ColorUtility.TryParseHtmlString($"#{hexValue.ToUpper()}", out color);
        }
    }
}
