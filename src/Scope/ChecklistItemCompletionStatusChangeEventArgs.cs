/*
 * Event data carrying the checklist item whose completion status changed, with the user link and
 * step number given at construction; all three are read-only.
 */
using Scope.Core;
using System;

namespace Scope
{
    public class ChecklistItemCompletionStatusChangeEventArgs : EventArgs
    {
        public IChecklistItem Item { get; }
        public UserPermaLink UserPermaLink { get; }
        public int StepId { get; }

        public ChecklistItemCompletionStatusChangeEventArgs(IChecklistItem item, UserPermaLink userPermaLink, int stepId)
        {
            Item = item;
            UserPermaLink = userPermaLink;
            StepId = stepId;
        }
    }
}
