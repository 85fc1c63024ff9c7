/*
 * Contract for a checklist that is a form or a quiz: its items, attempt and answer-reveal
 * settings, submission flags, and paired Notify or Resume methods and events for quiz submission,
 * retry and resume.
 */
using System.Collections.Generic;
using System;

namespace Scope
{
	public interface IChecklist
	{
        event EventHandler QuizSubmitted;
        event EventHandler QuizRetryStarted;
        event EventHandler QuizSubmissionResumed;
        event EventHandler QuizTryAgainResumed;
        event EventHandler QuizViewScoreScreenResumed;

		/// <summary>
		/// Items is read-only to callers; AddChecklistItem is the only way this contract offers to
		/// add one.
		/// </summary>
		IReadOnlyList<IChecklistItem> Items { get; }
		ChecklistType Type { get; set; }
		bool RevealAnswers { get; set; }
		int AttemptsRemaining { get; set; }
		int TotalAttempts { get; set; }
		bool UnlimitedAttempts { get; set; }
		bool KnowledgeCheck { get; set; }
		bool AutoOpen { get; set; }
		bool HasRemainingAttempts { get; }
		bool DoneAnswering { get; }

		bool IsQuestionSubmitted { get; set; }
		bool IsSubmissionCorrect { get; set; }
		void NotifyQuizSubmission();
		void NotifyQuizRetryStart();
		void ResumeQuizSubmission(bool isSubmissionCorrect, int attempt);
		void NotifyResumeQuizSubmission();
		void ResumeTryAgain();
		void NotifyResumeTryAgain();
		void NotifyViewScoreScreenResumed();
		void AddChecklistItem(ChecklistItem item);
	}
}
