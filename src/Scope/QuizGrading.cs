/*
 * Answers are keyed by step ID, so answering a step again overwrites its earlier answer. Whether
 * an answer is graded is asked of QuestionLookup at each read rather than fixed when the answer is
 * recorded. Score changes only in CalculateScore and Reset.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scope
{
    /// <summary>
    /// Keeps the last answer per question step and scores the graded ones by weight: the score is
    /// the correct weight over the answered weight, from 0 to 1, as PassingScore is.
    /// </summary>
    public class QuizGrading : IQuizGrading
    {
        private readonly Dictionary<int, (bool correct, int weight)> answers = new Dictionary<int, (bool, int)>();

        public float PassingScore { get; set; }
        public float Score { get; private set; }
        public int NumAnsweredQuestions => answers.Count;
        public int NumAnsweredGradedQuestions => Graded(true).Count();
        public int NumAnsweredUngradedQuestions => Graded(false).Count();
        public int NumCorrectGradedQuestions => Graded(true).Count(a => a.Value.correct);
        public int NumCorrectUngradedQuestions => Graded(false).Count(a => a.Value.correct);
        public bool HasQuiz => QuestionLookup.Count > 0;
        public bool IsPracticeSession { get; private set; }
        public IStep ResultsStep { get; private set; }
        /// <summary>
        /// The quiz counts as complete once the number of answered graded steps equals the lookup's
        /// GradedCount.
        /// </summary>
        public bool IsQuizComplete => HasQuiz && NumAnsweredGradedQuestions == QuestionLookup.GradedCount;
        public IQuizQuestionLookup QuestionLookup { get; } = new QuizQuestionLookup();

        private IEnumerable<KeyValuePair<int, (bool correct, int weight)>> Graded(bool graded) =>
            answers.Where(a => QuestionLookup.IsGradedQuizStep(a.Key) == graded);

        public void RecordAnswer(bool correct, int weight, int stepId)
        {
            answers[stepId] = (correct, weight);
        }

        public float CalculateScore()
        {
            var total = Graded(true).Sum(a => a.Value.weight);
            // For example, graded answers with weights 2 (correct) and 3 (wrong) give 2 / 5 = 0.4.
            // With no graded answers, or a total weight of 0, the score is 0.
            Score = total == 0 ? 0 : (float)Graded(true).Where(a => a.Value.correct).Sum(a => a.Value.weight) / total;
            return Score;
        }

        public void RegisterResultsStep(IStep step)
        {
            ResultsStep = step;
        }

        /// <summary>
        /// True for a graded question step when every other graded question is answered.
        /// </summary>
        public bool IsStepLastGradedQuizBeforeResults(IStep step)
        {
            // The step's own answer is excluded from the count; for example, with a GradedCount of
            // 3 and two other graded steps answered, the result is true.
            return QuestionLookup.IsGradedQuizStep(step.ID)
                && Graded(true).Count(a => a.Key != step.ID) == QuestionLookup.GradedCount - 1;
        }

        public void EnablePracticeMode()
        {
            IsPracticeSession = true;
            // Reset clears the answers and the score but leaves IsPracticeSession true.
            Reset();
        }

        public void Reset()
        {
            answers.Clear();
            Score = 0;
        }
    }
}
