/*
 * Two ways to scale a callout panel.
 */
namespace Scope.UI
{
	public enum CalloutPanelScaleType
	{
		ExactWorldScale,
		RelativeEstimate
	}
}
