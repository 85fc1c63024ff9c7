/*
 * Builds a default trackable, and a default surface trackable built with a reference trackable.
 */
using Scope.Core;

namespace Scope.BundleLoader
{
	public interface IDefaultTrackableBuilder
	{
		public IScopeTrackable BuildDefaultTrackable();
		public IScopeTrackable BuildDefaultSurfaceTrackable(IScopeTrackable reference);
	}
}
