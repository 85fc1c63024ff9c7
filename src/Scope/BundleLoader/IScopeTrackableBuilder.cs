/*
 * Builds a trackable from tracker data asynchronously, alongside the inherited default-trackable
 * builders.
 */
using Scope.Core;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
	public interface IScopeTrackableBuilder : IDefaultTrackableBuilder
	{
		Task<IScopeTrackable> Build(IARTrackerData tracker);
	}
}
