/*
 * Converts a timeline fragment into a ScopeAnimation by delegating to the first registered
 * animation builder that accepts it. The playback curve and timing of the result are then
 * overwritten from the fragment. When no builder accepts the fragment, a
 * FailedToCreateTimelineFragmentException is thrown whose message names the fragment type and the
 * node.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// The message always includes the fragment's runtime type and the node ID; the overload taking
    /// an exception also keeps it as InnerException.
    /// </summary>
    public class FailedToCreateTimelineFragmentException : Exception
    {
        public FailedToCreateTimelineFragmentException(string message, int nodeId, ITimeLineFragment fragment) :
            base(BuildExceptionMessage(message, nodeId, fragment))
        {
            
        }

        public FailedToCreateTimelineFragmentException(Exception innerException, int nodeId, ITimeLineFragment fragment) :
            base(BuildExceptionMessage(innerException, nodeId, fragment), innerException)
        {
        }

        private static string BuildExceptionMessage(Exception innerException, int nodeId, ITimeLineFragment fragment)
        {
            return $"Failed to load timeline fragment of type {fragment.GetType()} for node {nodeId} with exception \"{innerException}\"";
        }

        private static string BuildExceptionMessage(string message, int nodeId, ITimeLineFragment fragment)
        {
            return $"Failed to load timeline fragment of type {fragment.GetType()} for node {nodeId} with error message \"{message}\"";
        }
    }

    public class TimeLineFragmentBuilder : ITimeLineFragmentBuilder
    {
        private readonly IScopeAnimationBuilder[] builders;
        private readonly IEasedAnimationCurveBuilder easedAnimationCurveBuilder;

        public TimeLineFragmentBuilder(IEasedAnimationCurveBuilder easedAnimationCurveBuilder,
            params IScopeAnimationBuilder[] builders)
        {
            this.easedAnimationCurveBuilder =
                easedAnimationCurveBuilder ?? throw new ArgumentNullException(nameof(easedAnimationCurveBuilder));

            this.builders = builders ?? throw new ArgumentNullException(nameof(builders));
        }

        public async Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId,
            int sceneId, int dataVersion, int sourceStepId)
        {
            // Builders are tried in the order passed to the constructor, so where two can build
            // the same fragment the earlier one wins.
            var builder = builders.FirstOrDefault((b) => b.CanBuild(fragment));

            if (builder != null)
            {
                var scopeAnimation = await builder.Build(scopeSDK, fragment, nodeId, sceneId, dataVersion, sourceStepId);
                // The curve and timing are set after the chosen builder returns, so they replace
                // whatever that builder assigned.
                scopeAnimation.PlaybackCurve = easedAnimationCurveBuilder.Build(fragment.Easing, fragment.Reversed);
                ApplyFragmentToAnimation(fragment, scopeAnimation);

                return scopeAnimation;
            }

            throw new FailedToCreateTimelineFragmentException("No animation implemented for TimeLine Fragment", nodeId, fragment);
        }
        private void ApplyFragmentToAnimation(ITimeLineFragment fragment, ScopeAnimation anim)
        {
            anim.StartTime = fragment.StartTime;
            // Duration is end minus start, so a fragment from 2 to 5 gives 3; pre- and post-loop
            // are always zero.
            anim.Duration = fragment.EndTime - fragment.StartTime;
            anim.PreLoop = 0f;
            anim.PostLoop = 0f;
            anim.LoopCount = fragment.LoopCount;
        }
    }
}
