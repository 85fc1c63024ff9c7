/*
 * Accepts a replacement service instance of type T through SetService.
 */
namespace Scope.Core
{
	public interface IServiceUpdater<T>
	{
		void SetService(T newService);
	}
}
