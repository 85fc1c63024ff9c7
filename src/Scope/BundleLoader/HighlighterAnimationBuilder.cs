/*
 * Builds a HighlighterAnimation from a HighlightSphereFragment. It copies the fragment's scale,
 * converts its offset to Unity's coordinate handedness and parses its hex color. The injected
 * highlight sphere effect service is handed to every animation.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="HighlighterAnimation"/> with a <see cref="ITimeLineFragment"/>
    /// </summary>
    public class HighlighterAnimationBuilder : IScopeAnimationBuilder
    {
        private readonly IHighlightSphereEffectService highlightSphereEffectService;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is HighlightSphereFragment;
        }

        public HighlighterAnimationBuilder(IHighlightSphereEffectService highlightSphereEffectService)
        {
            this.highlightSphereEffectService = highlightSphereEffectService ?? throw new ArgumentNullException(nameof(highlightSphereEffectService));
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var fr = (HighlightSphereFragment) fragment;
            // Scale and offset are set before the color is checked, but the animation is discarded
            // if the color fails to parse.
            var anim = new HighlighterAnimation(highlightSphereEffectService)
            {
                Scale = fr.Scale,
                Offset = fr.Offset.ToUnityVector3ConvertHandedness()
            };
            if (TryGetColorForHexValue(fr.HexColor, out var clr))
            {
                // Unlike the cascading color builder, the parsed color is assigned as is, without
                // a gamma conversion.
                anim.Color = clr;
                return Task.FromResult((ScopeAnimation) anim);
            }

            throw new FailedToCreateTimelineFragmentException($"Failed to parse hex color {fr.HexColor}", nodeId, fragment);
        }

        private bool TryGetColorForHexValue(string hexValue, out Color color)
        {
            // Prefixing # restricts parsing to a hex code, for example 00ff00 becoming #00FF00.
            return ColorUtility.TryParseHtmlString($"#{hexValue.ToUpper()}", out color);
        }
    }
}
