namespace Scope.Core.UI
{
    /// <summary>
    /// A view shown as one page of a navigation stack.
    /// </summary>
    public interface IPageView : IView
    {
    }
}
