/*
 * Gives an implementer a single CleanUp call to release what it holds.
 */
namespace Scope.Core
{
	public interface IServiceImplementer
	{
		void CleanUp();
	}
}
