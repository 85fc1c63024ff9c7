using System;

namespace Scope.BundleLoader
{
	/// <summary>
	/// This stores the version of our serializer. Do NOT update unless you are an expert on Data Best practices.
	/// Data Versioning can help us maintain files over time by documenting changes to properties. Also is often
	/// a requirement for a data library to determine if deserialization is possible.
	/// </summary>
	public class SerializationVersion : BaseVersion
	{
		public SerializationVersion()
        {
        }

		/// <summary>
		/// Version the serializer reports as current; files written with another version may need
		/// their own handling when read.
		/// </summary>
		public static Version Current = new Version("1.0.0");
	}

}
