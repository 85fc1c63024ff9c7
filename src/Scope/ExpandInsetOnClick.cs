/*
 * Connects a button to the InsetExpander above it: each click passes this object's
 * LayoutHeightBinding property name to ExpandCameraInset, which zooms that inset or shrinks it
 * back if it is already zoomed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class ExpandInsetOnClick : MonoBehaviour
	{
		private Button button;
		private LayoutHeightBinding binding;
		private InsetExpander expander;

		public void Start()
		{
			this.button = GetComponent<Button>();
			this.binding = GetComponent<LayoutHeightBinding>();
			this.expander = GetComponentInParent<InsetExpander>();
			this.button.onClick.AddListener(new UnityEngine.Events.UnityAction(OnButtonClick));
		}

		public void OnDestroy()
		{
			if (this.button != null)
			{
				// A new delegate for the same method on the same object compares equal, so this
				// removes the listener that Start added.
				this.button.onClick.RemoveListener(new UnityEngine.Events.UnityAction(OnButtonClick));
			}
		}

		private void OnButtonClick()
		{
			this.expander.ExpandCameraInset(this.binding.Property);
		}
	}
}
