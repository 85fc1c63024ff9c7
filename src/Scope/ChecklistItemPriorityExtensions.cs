/*
 * Ranks checklist priorities by their place in a fixed list, from Passive up to MustRespond. A
 * value not in the list gets index -1 and ranks below all the others.
 */
using System;

namespace Scope
{
	public static class ChecklistItemPriorityExtensions
	{
		static readonly ChecklistItemPriority[] checklistPriorityOrder =
		{
			ChecklistItemPriority.Passive,
			ChecklistItemPriority.AutoOpen,
			ChecklistItemPriority.ForceView,
			ChecklistItemPriority.MustRespond
		};

		public static bool IsGreaterThan(this ChecklistItemPriority lhs, ChecklistItemPriority rhs)
		{
			var lhsIndex = Array.IndexOf(checklistPriorityOrder, lhs);
			var rhsIndex = Array.IndexOf(checklistPriorityOrder, rhs);

			return lhsIndex > rhsIndex;
		}
	}
}
