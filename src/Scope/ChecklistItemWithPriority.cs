/*
 * A checklist item that stores its own publishable priority, replacing the base class's fixed
 * ForceView value with a settable one.
 */
using Scope.Publishing;
using UnityEngine;

namespace Scope
{
	[WorkLinkPublishIncludeSuperClass]
	public class ChecklistItemWithPriority : ChecklistItem
	{
		[WorkLinkPublish] [SerializeField] ChecklistItemPriority priority;

		public override ChecklistItemPriority Priority
		{
			get { return priority; }
			set { priority = value; }
		}
	}
}
