/*
 * Stores the property string and, when it has content, makes the Button raise SelectRequested on
 * click; the audio, URL and video inset bindings build on it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public abstract class SelectableInsetPropertyBinding : GenericPropertyBinding<Button, string>
	{
		public event System.EventHandler SelectRequested;

		/// <summary>
		/// Refreshes the Layout Group after a resource's visibilty changes.
		/// </summary>
		protected void RefreshLayoutGroup()
		{
			LayoutGroup layoutGroup = this.Target.gameObject.GetComponentInParent<LayoutGroup>();
			// Skipped while the group is disabled, so the refresh never enables it.
			if ((layoutGroup != null) && (layoutGroup.enabled))
			{
				layoutGroup.enabled = false;
				layoutGroup.enabled = true;
			}
		}

		/// <summary>
		/// Read by subclasses through their FileName or URL getters.
		/// </summary>
		protected string value;

		public override void SetValue(string value)
		{
			this.value = value;

			this.Target.onClick.RemoveAllListeners();
			if (!value.IsNullOrEmpty())
			{
				this.Target.onClick.AddListener(() =>
				{
					SelectRequested?.Invoke(this, System.EventArgs.Empty);
				});
			}
			RefreshLayoutGroup();
		}

		public override string ToValue(string value)
		{
			return value.ToString();
		}
	}
}
