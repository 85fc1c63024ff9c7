using System;

namespace Scope.BundleLoader
{
	/// <summary>
	/// An attribute to denote a class as a deserializable step component
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class StepUIComponentAttribute : Attribute
	{
		public string Key { get; private set; }

		/// <summary>
		/// Key is the JSON property name that selects the class holding this attribute.
		/// </summary>
		public StepUIComponentAttribute(string key)
        {
            Key = key;
        }
	}
}
