/*
 * Describes a scenario's quiz: its type, state, grade, progress and practice flag, with
 * OnStateChanged raised on state changes. ResolveFromEventData fills these from a JSON object
 * together with started and finished flags, and SetActive and SetInactive are separate calls.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Scope.Core
{
	public enum QuizState
	{
		/// <summary>
		/// Unresolved is 0, so a default QuizState starts out unresolved.
		/// </summary>
		Unresolved,
		NotStarted,
		InProgress,
		Complete,
		Passed,
		Failed,
		Active,
	}

	public enum QuizType
	{
		/// <summary>
		/// Also 0, so a default QuizType is Unresolved as well.
		/// </summary>
		Unresolved,
		NoQuiz,
		Ungraded,
		Graded,
	}

	public interface IScenarioQuizInfo
	{
		event EventHandler<QuizStateChangedEventArgs> OnStateChanged;

		bool IsResolved { get; }
		QuizState State { get; }
		QuizType Type { get; }
		float Grade { get; }
		float Progress { get; }
		bool AllowPractice { get; }

		bool IsDemo { get; }

		void ResolveFromEventData(JObject quizEventData, bool isStarted, bool isFinished);
		string ResumableSessionGuid { get; set; }
		void SetActive();
		void SetInactive();
	}
}
