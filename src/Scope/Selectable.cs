/*
 * Base for selectable scene objects: OnSelected forwards to the shared static callback, while
 * OnSelectedNoCallback lets subclasses update without raising it.
 */
using System;
using UnityEngine;

namespace Scope
{
	public abstract class Selectable : MonoBehaviour
	{
		public static Action<Selectable> OnSelectCallback;

		public Guid SelectableID { get; set; }
		public virtual bool SynchronizeSelectionEvent { get { return true; } }

		public virtual void OnSelected()
		{
			OnSelectCallback?.Invoke(this);
		}

		public abstract void OnSelectedNoCallback();

		public virtual void Awake()
		{

		}
	}
}
