/*
 * Event arguments holding the old and new QuizState; IsActiveTransition marks entry into Active,
 * IsInactiveTransition exit from it, and Active-to-Active sets both.
 */
using System;

namespace Scope.Core
{
    public class QuizStateChangedEventArgs : EventArgs
    {
        public QuizState OldState { get; }
        public QuizState NewState { get; }

        public bool IsActiveTransition => NewState == QuizState.Active;
        public bool IsInactiveTransition => OldState == QuizState.Active;

        public QuizStateChangedEventArgs(QuizState oldState, QuizState newState)
        {
            OldState = oldState;
            NewState = newState;
        }
    }
}
