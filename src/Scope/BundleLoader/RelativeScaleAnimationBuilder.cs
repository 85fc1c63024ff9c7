/*
 * Builds a RelativeScaleAnimation from a TransformScaleFragment. It takes the scale change either
 * directly or as the difference between the end and start values.
 */
using Scope.Core;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="RelativeScaleAnimation"/> with a <see cref="ITimeLineFragment"/>
    /// </summary>
    public class RelativeScaleAnimationBuilder : IScopeAnimationBuilder
    {
        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is TransformScaleFragment;
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var fr = (TransformScaleFragment) fragment;
            var anim = new RelativeScaleAnimation();
            if (fr.RelativeScaleAmount != null)
            {
                // An explicit relative amount wins even when start and end values are also
                // present. Vectors use the raw conversion, without the handedness change used for
                // position and rotation.
                anim.ScaleAmount = fr.RelativeScaleAmount.Value.ToUnityVector3Raw();
                return Task.FromResult((ScopeAnimation) anim);
            }
            else if (fr.ValueAtStart != null && fr.ValueAtEnd != null)
            {
                // For example, a start of (1,1,1) and an end of (2,1,1) give a scale amount of
                // (1,0,0).
                anim.ScaleAmount = fr.ValueAtEnd.Value.ToUnityVector3Raw() - fr.ValueAtStart.Value.ToUnityVector3Raw();
                return Task.FromResult((ScopeAnimation) anim);
            }

            throw new FailedToCreateTimelineFragmentException("No valid target value for scale animation found.", nodeId, fragment);
        }
    }
}
