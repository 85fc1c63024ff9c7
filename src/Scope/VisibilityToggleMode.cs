/*
 * Either toggle, or force always on or always off.
 */
namespace Scope
{
	public enum VisibilityToggleMode
	{
		Toggle,
		AlwaysOn,
		AlwaysOff
	}
}
