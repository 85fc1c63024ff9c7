/*
 * Shows, cancels, closes and cleans up the incoming call dialog and its view model, and raises
 * answer-requested and hangup-requested events.
 */
using System;

namespace Scope.Core
{
    public interface IIncomingCallDialogProvider : IService
    {
        event EventHandler AnswerRequested;
        event EventHandler HangupRequested;
        void ShowCallSessionDialog(ICallSession session);
        void CancelCallDialog();
        void CloseCallDialog();
        void CleanUpCallDialogAndViewModel();
    }
}
