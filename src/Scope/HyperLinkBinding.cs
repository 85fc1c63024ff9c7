/*
 * Parses the property as a step index and makes the required Button jump there on click, disabling
 * the button when the text is not an integer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class HyperLinkBinding : GenericPropertyBinding<Button, int>
	{
		private bool cachedInteractable;

		public override void SetValue(int value)
		{
			this.Target.onClick.RemoveAllListeners();
			// Listeners are cleared first because SetValue runs every frame; the lambda captures
			// this call's value.
			this.Target.onClick.AddListener((UnityEngine.Events.UnityAction)(() => ScopeSDK.sdk.JumpTo(NavigationSources.Header, value, ScopeSDK.sdk.User.PermaLink, false)));
		}

		public override int ToValue(string value)
		{
			int result;
			try
			{
				result = int.Parse(value);
			}
			catch (System.FormatException)
			{
				result = -1;
			}

			try
			{
				this.cachedInteractable = !(result == -1);
				if (this.Target.interactable != this.cachedInteractable)
				{
					this.Target.interactable = this.cachedInteractable;
				}
			}
			catch (System.Exception e)
			{
				Debug.LogError(e.ToString());
			}

			return result;
		}
	}
}
