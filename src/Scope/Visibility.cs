/*
 * Values are not contiguous: Custom is 100, and NotInitialized is 3.
 */
using System.Xml.Serialization;

namespace Scope
{
	public enum Visibility : int
	{
		Hidden = 0,
		Ghosted = 1,
		Custom = 100,
		Solid = 2,
		NotInitialized = 3,
	}
}
