/*
 * Dialog contracts: handler delegates for fire-and-forget, awaitable and confirming messages, and
 * a provider that also picks files. The provider shows alerts, plain, warning and loading
 * confirmations, general modal dialogs returning a ModalResult, and typed modal views.
 */
using System.Threading.Tasks;

namespace Scope.Core.UI
{
    public delegate void FireAndForgetMessageHandler(string title, string message);
    public delegate Task MessageHandler(string title, string message);
    public delegate Task<bool> ConfirmationMessageHandler(string title, string message);

    public interface IDialogProvider : IService, IFileDialogProvider {

        /// <summary>
        /// This alert returns void, so callers cannot await it.
        /// </summary>
        void ShowModalAlert_ExceptionSafe(string title, string message);
        Task ShowModalAlert(string title, string message);
        /// <summary>
        /// For a call with only a title and a message, C# picks the two-argument overload above
        /// over this one, because that overload needs no default filled in.
        /// </summary>
        Task ShowModalAlert(string title, string message,
                            ModalDialogOptions options = ModalDialogOptions.None);
        Task ShowModalAlert(string title, string message, string buttonText,
                            ModalDialogOptions options = ModalDialogOptions.None);
        Task ShowModalAlert(string title, string message, ModalDialogButtonConfig buttonConfig,
                            ModalDialogOptions options =ModalDialogOptions.None);

        Task<bool> ShowModalConfirmationDialog(string title, string message);
        Task<bool> ShowModalConfirmationDialog(string title, string message,
                                               ModalDialogOptions options = ModalDialogOptions.None);

        Task<ModalResult> ShowModalDialogAsync(ModalDialogConfig config);
        Task<bool> ShowModalLoadingConfirmationDialog(LoadingModalDialogConfig config);
        Task<bool> ShowModalWarningConfirmationDialog(string title, string message);
        Task<bool> ShowModalWarningConfirmationDialog(string title, string message,
                                                      ModalDialogOptions options =
                                                          ModalDialogOptions.None);

        /// <summary>
        /// Returns a handle to the built view of type T, which the caller can dismiss or cancel.
        /// </summary>
        IModalView<T> ShowModalView<T>() where T : IView;
        IModalView<T> ShowModalView<T>(ModalViewOptions options) where T : IView;

    }
}
