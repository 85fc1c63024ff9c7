/*
 * Base for string-valued bindings; the property text passes through unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public abstract class StringBinding<T> : GenericPropertyBinding<T, string> where T : Component
	{
		public override string ToValue(string value)
		{
			return value;
		}
	}
}
