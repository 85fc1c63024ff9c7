/*
 * Project-wide quiz settings: grading type, passing score, answer reveal policy and
 * practice-session allowance.
 */
namespace Scope.BundleLoader
{
    public interface ICreate2QuizSettings
    {
        QuizGradingType QuizType { get; }
        float PassingScore { get; }
        Create2RevealAnswersSetting RevealAnswers { get; }
        bool AllowPracticeSessions { get; }
    }
}
