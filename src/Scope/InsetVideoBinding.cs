/*
 * Exposes the stored inset value as a video file name, read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class InsetVideoBinding : SelectableInsetPropertyBinding
	{
		public string FileName
		{
			get
			{
				return this.value;
			}
		}
	}
}
