using Scope.Core;
namespace Scope
{
    /// <summary>
    /// Service that grades quiz stepTypes and creates a score.
    /// </summary>
    public interface IQuizGrading : IService
    {
        /// <summary>
        /// Gets and Sets the score needed to pass a quiz.
        /// </summary>
        float PassingScore { get; set; }

        /// <summary>
        /// Gets The score for the session.
        /// </summary>
        float Score { get; }

        /// <summary>
        /// The number of answered questions
        /// </summary>
        int NumAnsweredQuestions { get; }

        /// <summary>
        /// The Number of answered questions of questions which are graded
        /// </summary>
        int NumAnsweredGradedQuestions { get; }

        /// <summary>
        /// The Number of answered questions of questions which are ungraded
        /// </summary>
        int NumAnsweredUngradedQuestions { get; }

        /// <summary>
        /// The Number of graded questions that are answered correctly
        /// </summary>
        int NumCorrectGradedQuestions { get; }

        /// <summary>
        /// The Number of ungraded questions that are answered correctly
        /// </summary>
        int NumCorrectUngradedQuestions { get; }

        /// <summary>
        /// Does this session have a quiz?
        /// </summary>
        bool HasQuiz { get; }

        /// <summary>
        /// Is the session started in practice mode instead of normal? 
        /// </summary>
        bool IsPracticeSession { get; }

        /// <summary>
        /// The last step before going to results screen 
        /// </summary>
        IStep ResultsStep { get; }

        /// <summary>
        /// Is the quiz in a complete state
        /// </summary>
        bool IsQuizComplete { get; }

        /// <summary>
        /// Lookup utility for steps that are checklists of a quiz type
        /// </summary>
        IQuizQuestionLookup QuestionLookup { get; }

        /// <summary>
        /// Records whether or not a question was answered correctly.
        /// This should be called as questions are being completed.
        /// </summary>
        /// <param name="correct">Whether or not the question was answered correctly.</param>
        /// <param name="weight">How much the question is worth.</param>
        /// <param name="stepId">The ID of the step the question was on.</param>
        void RecordAnswer(bool correct, int weight, int stepId);

        /// <summary>
        /// Calculates the final score based on how many were answered correctly.
        /// Only the final attempt at a question is used to determine the right/wrong
        /// status.
        /// </summary>
        float CalculateScore();

        /// <summary>
        /// register the step representing the results shown at the end of a quiz
        /// </summary>
        void RegisterResultsStep(IStep step);

        /// <summary>
        /// return true if, when this step concludes, it is the last quiz step before
        /// displaying the results screen
        /// </summary>
        bool IsStepLastGradedQuizBeforeResults(IStep step);

        /// <summary>
        /// Sets up the grading data to be used in Practice mode.
        /// In practice mode, the user can selectively retake the quiz independent
        /// of the sequences in the flow XML file. Doing so sets an alternative set
        /// of questions to treat as graded.
        /// </summary>
        void EnablePracticeMode();

        /// <summary>
        /// Resets all of the recorded answer-correctness data. Useful if we want to
        /// take the quiz parts again.
        /// </summary>
        void Reset();
    }
}
