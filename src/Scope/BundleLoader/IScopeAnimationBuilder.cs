/*
 * Animation builder for timeline fragments; CanBuild lets a caller test a fragment before calling
 * Build.
 */
using System.Threading.Tasks;


namespace Scope.BundleLoader
{
	public interface IScopeAnimationBuilder
	{
		public bool CanBuild(ITimeLineFragment fragment);
		public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId);
	}
}
