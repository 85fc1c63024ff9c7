/*
 * Records the checklist used as the question for each quiz step and splits them by KnowledgeCheck:
 * flagged ones are ungraded, the rest graded, so GradedCount plus KnowledgeCheckCount equals
 * Count.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scope
{
	public class QuizQuestionLookup : IQuizQuestionLookup
	{
		public void Add(int stepId, IChecklist question)
		{
			this.stepToChecklist[stepId] = question;
		}
		public bool IsQuizStep(int stepId)
		{
			return this.stepToChecklist.ContainsKey(stepId);
		}

        public bool IsGradedQuizStep(int stepId) =>
            this.stepToChecklist.TryGetValue(stepId, out var chk) && !chk.KnowledgeCheck;

        public bool IsUngradedQuizStep(int stepId) =>
            this.stepToChecklist.TryGetValue(stepId, out var chk) && chk.KnowledgeCheck;

        public bool TryGetChecklist(int stepId, out IChecklist checklist)
		{
			return this.stepToChecklist.TryGetValue(stepId, out checklist);
		}

		public int Count => this.stepToChecklist.Count;

		public int GradedCount => this.stepToChecklist.Values.Count(q => !q.KnowledgeCheck);

		public int KnowledgeCheckCount => this.stepToChecklist.Values.Count(q => q.KnowledgeCheck);

		/// <summary>
		/// Takes the weight of only the first item of each checklist; for example two questions
		/// weighted 2 and 3 sum to 5.
		/// </summary>
		public int TotalQuestionWeights => this.stepToChecklist.Values.Sum(q => q.Items[0].Weight);

		public void Clear()
		{
			this.stepToChecklist.Clear();
		}

		private readonly Dictionary<int, IChecklist> stepToChecklist = new Dictionary<int, IChecklist>();
	}
}
