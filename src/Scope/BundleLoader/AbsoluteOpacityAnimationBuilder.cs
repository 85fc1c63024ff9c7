/*
 * Turns object-fade timeline fragments into absolute opacity animations that carry the fragment's
 * start and end values, and CanBuild selects which fragments Build accepts.
 */
namespace Scope.BundleLoader
{
    using System.Threading.Tasks;

    public class AbsoluteOpacityAnimationBuilder : IScopeAnimationBuilder
    {
        public bool CanBuild(ITimeLineFragment fragment)
        {
            return fragment is ObjectFadeFragment;
        }

        public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId)
        {
            // Build expects CanBuild to have passed, because any other fragment type makes this
            // cast null; the ids it is given go unused.
            var objectFadeFragment = fragment as ObjectFadeFragment;

            return Task.FromResult(new AbsoluteOpacityAnimation
            {
                StartValue = objectFadeFragment.ValueAtStart,
                EndValue = objectFadeFragment.ValueAtEnd
            } as ScopeAnimation);
        }
    }
}
