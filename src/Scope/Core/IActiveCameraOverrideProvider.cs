/*
 * A camera provider that also reports whether its override is currently active.
 */
namespace Scope.Core
{
	public interface IActiveCameraOverrideProvider : IActiveCameraProvider
	{
		bool IsActive { get; }
	}
}
