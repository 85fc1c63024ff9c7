/*
 * Enums for modal dialogs: option flags, priority levels, and which choice closed the dialog.
 */
using System;
using UnityEngine;

namespace Scope.Core.UI {
    /// <summary>
    /// With [Flags], LeftJustifyContent | ExtraWide gives 3, which keeps both options.
    /// </summary>
    [Flags]
    public enum ModalDialogOptions {
        None = 0,
        LeftJustifyContent = 1,
        ExtraWide = 2
    }

    public enum ModalPriority {
        Info,
        UserInput,
        MustInterrupt
    }

    public enum ModalResult {
        Primary,
        Secondary,
        Cancel
    }
}
