using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// A Data Object that represents a Property of a StepUIComponent in the JSON document.
	/// Properties can be values or references to values. This type is generic.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class StepUIComponentProperty<T>
	{
		public const string TYPE_KEY = "type";
		public const string VALUE_KEY = "value";

		[JsonProperty(TYPE_KEY)]
		public string Type { get; set; }

		[JsonProperty(VALUE_KEY)]
		public T Value { get; set; }
	}
}
