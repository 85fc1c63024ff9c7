/*
 * Declares paired calls that require and release the AR player platform.
 */
namespace Scope.Core
{
	public interface IARPlayerPlatformController : IService
	{
		void RequireARPlayerPlatform();
		void ReleaseARPlayerPlatform();
	}
}
