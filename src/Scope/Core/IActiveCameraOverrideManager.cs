/*
 * A service that takes registrations of active camera override providers.
 */
namespace Scope.Core
{
	public interface IActiveCameraOverrideManager : IService
	{
		void RegsiterActiveCameraOverride(IActiveCameraOverrideProvider activeCameraOverrideProvider);
	}
}
