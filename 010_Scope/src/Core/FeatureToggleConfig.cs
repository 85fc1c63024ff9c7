using UnityEngine;

namespace Scope.Core
{
	/// <summary>
	/// Feature switches stored as an asset and loaded from Resources under the name FeatureToggleConfig.
	/// </summary>
	public class FeatureToggleConfig : ScriptableObject
	{
		public bool WorkLinkAllowed;
	}
}
