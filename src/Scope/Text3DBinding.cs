/*
 * Copies the property text straight onto the TextMesh.
 */
using UnityEngine;

namespace Scope
{
	public class Text3DBinding : StringBinding<TextMesh>
	{
		public override void SetValue(string value)
		{
			this.Target.text = value;
		}
	}
}
