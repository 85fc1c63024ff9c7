/*
 * Wires the required Button so a click finishes the procedure, after first warning once if any
 * step in any sequence still has incomplete checklist items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

namespace Scope
{
	[RequireComponent(typeof(Button))]
	public class FinishProcedureBinding : MonoBehaviour
	{
		public ErrorPanel errorPanel;
		private bool dismissed = false;

		void Start()
		{
			Button completeButton = gameObject.GetComponent<Button>();
			completeButton.onClick.AddListener(() =>
			{
				List<IChecklistItem> uncompletedItems =
					ScopeSDK.sdk.scopeFlow.Sequences.SelectMany(sequence => sequence.SequenceSteps)
					.SelectMany(step => step.ChecklistItems)
					.Where(item => !item.isComplete).ToList();

				// The dismissed flag is never cleared, so after one warning every later click
				// finishes even with items left.
				if (!dismissed && uncompletedItems.Count > 0)
				{
					errorPanel.ShowMessage($"Warning! You have {uncompletedItems.Count} uncompleted checklist items!");
					dismissed = true;
				}
				else
				{
					ScopeSDK.sdk.FinishProcedure();
				}
			});
		}
	}
}
