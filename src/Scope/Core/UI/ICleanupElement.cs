/*
 * Single CleanUp method for UI elements; both IView and INavigationPage inherit it.
 */
namespace Scope.Core.UI
{
    public interface ICleanupElement
    {
		void CleanUp();
	}
}
