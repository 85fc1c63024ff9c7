/*
 * Handle to a modal view of type T that can be dismissed or cancelled.
 */
namespace Scope.Core.UI
{
    public interface IModalView<T> where T : IView
    {
        T View { get; }

        void Dismiss();
        void Cancel();
    }
}
