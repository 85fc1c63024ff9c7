/*
 * Copies the property text straight onto the UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope
{
	public class TextBinding : StringBinding<Text>
	{
		public override void SetValue(string value)
		{
			this.Target.text = value;
		}
	}
}
