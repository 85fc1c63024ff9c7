/*
 * Base for navigation components, with an opt-in JSON "visible" property.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public abstract class StepNavigationComponent
	{
		public const string VISIBLE_KEY = "visible";

		[JsonProperty(VISIBLE_KEY)]
		public StepUIComponentProperty<bool?> VisibleProperty { get; set; }
		/// <summary>
		/// Visible is false when the property, or its value, is absent.
		/// </summary>
		public bool Visible => VisibleProperty?.Value ?? false;
    }
}
