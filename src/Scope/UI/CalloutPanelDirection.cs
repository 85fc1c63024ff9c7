/*
 * Panel directions numbered from 1, so default value 0 matches no member.
 */
namespace Scope.UI
{
	public enum CalloutPanelDirection
	{
		Left   = 1,
		Right  = 2,
		Center = 3
	}
}
