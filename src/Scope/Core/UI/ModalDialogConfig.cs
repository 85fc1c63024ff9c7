/*
 * Settings for a modal dialog: title, message, two buttons with their actions, a cancel action,
 * and whether the dialog can be cancelled, which is true by default. The loading variant adds
 * callbacks that report load failure, loading state and completion text.
 */
using System;

namespace Scope.Core.UI
{
    public class ModalDialogConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public ModalDialogButtonConfig PrimaryButton { get; set; }
        public ModalDialogButtonConfig SecondaryButton { get; set; }
        public ModalDialogOptions Options { get; set; }
        public Action PrimaryAction { get; set; }
        public Action SecondaryAction { get; set; }
        public Action CancelAction { get; set; }
        public bool Cancellable { get; set; } = true;
    }

    public class LoadingModalDialogConfig : ModalDialogConfig
    {
        public Func<bool> IsLoadFailedResolver { get; set; }
        public Func<bool> IsLoadingResolver { get; set; }
        public Func<string> LoadCompleteTextResolver { get; set; }
    }
}
