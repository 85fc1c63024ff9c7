/*
 * Shows the image only while the flag is true and the AR manager reports no tracking.
 */
using UnityEngine.UI;

namespace Scope
{
	public class TrackingImageBinding : BoolBinding<Image>
	{
		public override void SetValue(bool value)
		{
			this.Target.enabled = value && !ScopeSDK.sdk.ARManager.IsTracking;
		}
	}
}
