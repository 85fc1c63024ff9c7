using Scope.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Scope
{
	/// <summary>
	/// A semantic representation of what a step in a scope procedure is.
	/// </summary>
	public interface IStep
	{
		/// <summary>
		/// Duration and StartTime share whatever time unit the timeline uses.
		/// </summary>
		float Duration { get; set; }
		float StartTime { get; set; }
		GameObject SceneRoot { get; set; }
		ISequence Sequence { get; }
		string Name { get; }
		string FullStepName { get; }
		int ID { get; }
		IChecklist Checklist { get; }
		/// <summary>
		/// Read-only views of the step content; items are added through AddChecklistItem and
		/// AddGroup.
		/// </summary>
		IReadOnlyList<IChecklistItem> ChecklistItems { get; }
		IReadOnlyList<CalloutViewModel> Callouts { get; }
		IStepUI StepUI { get; }
		Step.PropertiesDictionary Properties { get; set; }
		ReadOnlyCollection<Group> Groups { get; }

		void AddChecklistItem(ChecklistItem item);
		/// <summary>
		/// Activate and Deactivate bracket the time the step is current, and Initialize must run
		/// before Activate.
		/// </summary>
		void Activate();
		void Initialize(IVisibilityManager visibilityManager);
		void AddGroup(Group group);
		void Deactivate();
		/// <summary>
		/// Clean up anything this step might have added and revert any changes to a vanilla state
		/// </summary>
		void CleanUp();
		/// <summary>
		/// Produces the next name in sequence within this step.
		/// </summary>
		string NextSequentialName();
		void ClearAssetCaches();
		void AddConditional(StepConditional stepConditional);
		/// <summary>
		/// Evaluates the conditionals added through AddConditional.
		/// </summary>
		void CalculateConditionals();
	}
}
