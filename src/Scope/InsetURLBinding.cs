/*
 * Exposes the stored inset value as a URL string, read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class InsetURLBinding : SelectableInsetPropertyBinding
	{
		public string URL
		{
			get
			{
				return this.value;
			}
		}

	}
}
