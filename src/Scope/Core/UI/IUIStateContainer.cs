/*
 * Registers UI states and fetches them back, both by a generic type parameter.
 */
namespace Scope.Core.UI
{
	public interface IUIStateContainer
	{
		void RegisterState<T>(IUIState state) where T : IUIState;
		T GetState<T>() where T : IUIState;
	}
}
