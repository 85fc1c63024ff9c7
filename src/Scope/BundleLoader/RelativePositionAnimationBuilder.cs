/*
 * Builds a RelativePositionAnimation from a TransformTranslateFragment. It converts the
 * translation vector to Unity's handedness and chooses local or non-local space from the fragment.
 */
using System;
using Scope.Core;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Creates a <see cref="RelativePositionAnimation"/> with a <see cref="ITimeLineFragment"/>
    /// </summary>
    public class RelativePositionAnimationBuilder : IScopeAnimationBuilder
    {
        /// <summary>
        /// Passed unchanged to every animation this builder creates.
        /// </summary>
        private readonly ContentTransformProvider contentTransformProvider;

        /// <inheritdoc />
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is TransformTranslateFragment;
        }

        public RelativePositionAnimationBuilder(ContentTransformProvider contentTransformProvider)
        {
            this.contentTransformProvider = contentTransformProvider ?? throw new ArgumentNullException(nameof(contentTransformProvider));
        }

        /// <inheritdoc />
        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            var fr = (TransformTranslateFragment) fragment;
            return Task.FromResult((ScopeAnimation) new RelativePositionAnimation(contentTransformProvider)
            {
                // Only a Space of Local sets local translation; any other space value leaves it
                // false. The cast above assumes CanBuild has already accepted the fragment.
                TranslationAmount = fr.TranslationAmount.ToUnityVector3ConvertHandedness(),
                TranslateInLocalSpace = fr.Space == TransformTranslateFragment.TransformationSpace.Local
            });
        }
    }
}
