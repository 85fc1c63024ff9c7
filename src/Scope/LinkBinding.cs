/*
 * Wraps a branch link name and binds it to a Button that follows that link by name when clicked.
 */
using UnityEngine.UI;

namespace Scope
{
	public class Link
	{
		public string Name { get; set; }

		public Link(string name)
		{
			this.Name = name;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	public class LinkBinding : GenericPropertyBinding<Button, Link>
	{
		public override void SetValue(Link value)
		{
			Target.onClick.RemoveAllListeners();
			Target.onClick.AddListener((UnityEngine.Events.UnityAction)(() => ScopeSDK.sdk.NextByLinkName(NavigationSources.BranchStep, value.Name, ScopeSDK.sdk.User.PermaLink)));
		}

		public override Link ToValue(string value)
		{
			// Null text disables the button but still yields a Link whose Name is null.
			this.Target.interactable = value != null;
			return new Link(value);
		}
	}
}
