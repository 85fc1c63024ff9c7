/*
 * Sets the LayoutElement's preferred height from the property parsed as a float, falling back to
 * DefaultValue.
 */
using UnityEngine.UI;

namespace Scope
{
	public class LayoutHeightBinding : GenericPropertyBinding<LayoutElement, float>
	{
		public override void SetValue(float value)
		{
			this.Target.preferredHeight = value;
		}

		public override float ToValue(string value)
		{
			// float.Parse uses the current culture, so "1.5" can fail where commas mark decimals;
			// such failures also fall back to DefaultValue.
			try
			{
				if (string.IsNullOrEmpty(value))
				{
					return float.Parse(this.DefaultValue);

				}
				else
				{
					return float.Parse(value);
				}

			}
			catch (System.Exception e)
			{
				UnityEngine.Debug.Log("Could not parse layout height for property: " + this.Property + " with error message: " + e.Message);
				return float.Parse(this.DefaultValue);
			}
		}
	}
}
