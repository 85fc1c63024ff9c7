using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Feature switches stored as an asset and loaded from Resources under the name FeatureToggleConfig.
	/// The shipped asset is a plain instance: WorkLink is allowed.
	/// </summary>
	public class FeatureToggleConfig : ScriptableObject
	{
		public bool WorkLinkAllowed = true;
	}
}
