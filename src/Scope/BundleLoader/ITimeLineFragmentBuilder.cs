/*
 * Builds one ScopeAnimation for a fragment on a given node, scene and source step.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface ITimeLineFragmentBuilder
	{
		public Task<ScopeAnimation> Build(IScopeSDK scopeSDK, ITimeLineFragment fragment, int nodeId, int sceneId, int dataVersion, int sourceStepId);
	}
}
