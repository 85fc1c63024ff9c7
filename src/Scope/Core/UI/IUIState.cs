namespace Scope.Core.UI
{
	/// <summary>
	/// Marks a UI state object held by an IUIStateContainer.
	/// </summary>
	public interface IUIState
	{
	}
}
