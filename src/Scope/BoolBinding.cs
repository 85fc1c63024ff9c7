/*
 * Reads a property string as true only if it trims and lowercases to "true"; null gives false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public abstract class BoolBinding<T> : GenericPropertyBinding<T, bool> where T : Component
	{
		public override bool ToValue(string value)
		{
			return value != null && value.Trim().ToLower() == "true";
		}
	}
}
