namespace Scope.Core
{
	/// <summary>
	/// A service provider whose service can be swapped through SetService.
	/// </summary>
	public interface IUpdateableServiceProvider<T> : IServiceProvider<T>, IServiceUpdater<T>
	{
	}
}
