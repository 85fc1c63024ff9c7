namespace Scope.Core
{
	/// <summary>
	/// Marks a service. Clean-up is IServiceImplementer's.
	/// </summary>
	public interface IService
	{
	}
}
