/*
 * Display modes; Default is 0, and the others follow as 1 to 3.
 */
using UnityEngine;

namespace Scope
{
	public enum ShowMode
	{
		Default = 0,
		Hidden,
		Ghosted,
		Solid
	};
}
