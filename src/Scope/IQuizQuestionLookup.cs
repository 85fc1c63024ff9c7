/*
 * Lookup contract keyed by step id that stores quiz checklists, tells graded from ungraded quiz
 * steps, and reports counts and total question weight.
 */
namespace Scope
{
    public interface IQuizQuestionLookup
    {
        void Add(int stepId, IChecklist question);
        bool IsQuizStep(int stepId);
        bool IsGradedQuizStep(int stepId);
        bool IsUngradedQuizStep(int stepId);
        bool TryGetChecklist(int stepId, out IChecklist checklist);
        int Count { get; }
        int GradedCount { get; }
        int KnowledgeCheckCount { get; }
        int TotalQuestionWeights { get; }
        void Clear();
    }
}
