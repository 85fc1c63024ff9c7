/*
 * Builds one timeline's animations through the SDK for a bundle data version.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface ITimeLineBuilder
	{
		Task Build(IScopeSDK scopeSDK, ITimeLine timeLineData, int dataVersion);
	}
}
