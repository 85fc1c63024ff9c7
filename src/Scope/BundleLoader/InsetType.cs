/*
 * Lists the inset kinds with fixed values 0 to 6; the converter attribute makes JSON use the
 * lowercase EnumMember strings, such as "video".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Scope.BundleLoader
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum InsetType
	{
		[EnumMember(Value = "invisible")]
		Invisible = 0,
		[EnumMember(Value = "image")]
		Image = 1,
		[EnumMember(Value = "step")]
		Step = 2,
		[EnumMember(Value = "video")]
		Video = 3,
		[EnumMember(Value = "audio")]
		Audio = 4,
		[EnumMember(Value = "url")]
		Url = 5,
		[EnumMember(Value = "camera")]
		Camera = 6,
	}
}
