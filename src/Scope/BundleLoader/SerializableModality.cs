using System.Runtime.Serialization;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Where can be SerializableModality be viewed, and how does it behave when not viewed there.
	/// </summary>
	public enum SerializableModality
	{
		/// <summary>
		/// Can only be viewed on the standalone device. If left alone, but other nodes are close to it, it may be auto-hidden.
		/// </summary>
		[EnumMember(Value = "standalone")]
		Standalone,
		/// <summary>
		/// Can only be viewed on the device. If left alone, but other nodes are close to it, it may be auto-hidden.
		/// </summary>
		[EnumMember(Value = "device")]
		Device
	}
}
