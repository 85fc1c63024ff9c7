/*
 * Show and Hide, shared by views and navigation pages.
 */
namespace Scope.Core.UI {
	public interface IVisibleElement {
		void Show();
		void Hide();
	}
}
