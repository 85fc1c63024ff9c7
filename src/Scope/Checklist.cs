/*
 * Holds a serializable list of checklist items together with quiz settings and attempt counters,
 * and raises quiz events for listeners such as answer triggers. The Resume methods rebuild the
 * state of a single-item quiz question: submitted flag, correctness, remaining attempts, and
 * answer and feedback visibility. The matching Notify methods then raise the event so listeners
 * redraw from that state. The Notify methods change no state themselves, so the Resume call must
 * come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scope.Publishing;

namespace Scope
{
    [Serializable]
    public class Checklist : IChecklist
    {
        public event EventHandler QuizSubmitted;
        public event EventHandler QuizRetryStarted;
        public event EventHandler QuizSubmissionResumed;
        public event EventHandler QuizTryAgainResumed;
        public event EventHandler QuizViewScoreScreenResumed;

        [WorkLinkPublish]
        [SerializeField]
        private List<ChecklistItem> checklist = new List<ChecklistItem>();

        /// <summary>
        /// Each access copies the list and wraps the copy, so callers get a snapshot that does not
        /// show items added afterwards.
        /// </summary>
        public IReadOnlyList<IChecklistItem> Items => checklist.ToList<IChecklistItem>().AsReadOnly();

        public ChecklistType Type { get; set; }
        public bool RevealAnswers { get; set; }
        public int AttemptsRemaining { get; set; }
        public int TotalAttempts { get; set; }
        public bool UnlimitedAttempts { get; set; }
        public bool KnowledgeCheck { get; set; }
        public bool AutoOpen { get; set; }

        #region Quiz Fields

        public bool IsQuestionSubmitted { get; set; }
        public bool IsSubmissionCorrect { get; set; }
        /// <summary>
        /// Unlimited attempts keeps this true even when AttemptsRemaining is zero or negative.
        /// </summary>
        public bool HasRemainingAttempts => AttemptsRemaining > 0 || UnlimitedAttempts;
        /// <summary>
        /// True once no further answer is possible: either no attempts remain or the submission was
        /// correct. For example, a wrong submission with 0 attempts left and no unlimited flag
        /// gives true.
        /// </summary>
        public bool DoneAnswering => !HasRemainingAttempts || IsSubmissionCorrect;

        #endregion Quiz Fields

        public void AddChecklistItem(ChecklistItem item)
        {
            checklist.Add(item);
        }

        #region Quiz Methods

        public void NotifyQuizSubmission()
        {
            QuizSubmitted?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyQuizRetryStart()
        {
            QuizRetryStarted?.Invoke(this, EventArgs.Empty);
        }

        public void ResumeQuizSubmission(bool isSubmissionCorrect, int attempt)
        {
            IsQuestionSubmitted = true;
            IsSubmissionCorrect = isSubmissionCorrect;
            // With TotalAttempts 3 and attempt 1 this gives 2. Nothing clamps the result, and
            // HasRemainingAttempts treats zero or less as none left.
            AttemptsRemaining = TotalAttempts - attempt;
            // The checklist is restricted to one item.
            IChecklistItem item = Items[0];

            switch (item.ValueType)
            {
                case ChecklistItemType.MultiOption:
                case ChecklistItemType.MultiOption3d:
                {
                    // Single-option items always show feedback after resuming, while multi-select
                    // items show feedback only together with the answer, that is once
                    // DoneAnswering is true.
                    item.ShowAnswer = DoneAnswering;
                    item.ShowFeedback = true;
                    item.TogglesEnabled = false;

                    break;
                }

                case ChecklistItemType.MultiSelect:
                case ChecklistItemType.MultiSelect3d:
                {
                    item.ShowAnswer = DoneAnswering;
                    item.ShowFeedback = item.ShowAnswer;
                    item.TogglesEnabled = false;

                    break;
                }

                default:
                {
                    // For any other item type the display flags stay as they were; only the quiz
                    // fields set above change.
                    Debug.LogError($"Could not update checklist item of type {item.ValueType} on quiz resume");

                    break;
                }
            }
        }

        public void NotifyResumeQuizSubmission()
        {
            QuizSubmissionResumed?.Invoke(this, EventArgs.Empty);
        }

        // Sets the state of the quiz quesiton to try again
        public void ResumeTryAgain()
        {
            IsQuestionSubmitted = false;

            // The checklist is restricted to one item.
            IChecklistItem item = Items[0];
            // Dropping the stored value and re-enabling the toggles lets the learner choose a
            // fresh answer with nothing revealed.
            item.CurrentValue = null;
            item.ShowAnswer = false;
            item.ShowFeedback = false;
            item.TogglesEnabled = true;
        }

        public void NotifyResumeTryAgain()
        {
            // This method notifies UI Elements that they should try again
            QuizTryAgainResumed?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyViewScoreScreenResumed()
        {
            // This method notifies UI Elements that they should show the score screen
            QuizViewScoreScreenResumed?.Invoke(this, EventArgs.Empty);
        }

        #endregion Quiz Methods
    }
}
