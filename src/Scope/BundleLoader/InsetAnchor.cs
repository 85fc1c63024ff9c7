/*
 * Defines two nine-position anchor enums whose explicit values 0 to 8 run row by row through a 3x3
 * grid, so value = row * 3 + column; for example BottomMiddle is 2 * 3 + 1 = 7.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace Scope.BundleLoader
{
	/// <summary>
	/// The StringEnumConverter makes Json.NET read and write these anchors as their EnumMember
	/// strings, such as "top-left", rather than as integers.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter))]
	public enum InsetAnchor
	{
		[EnumMember(Value = "top-left")]
		TopLeft = 0,
		[EnumMember(Value = "top-middle")]
		TopMiddle = 1,
		[EnumMember(Value = "top-right")]
		TopRight = 2,
		[EnumMember(Value = "middle-left")]
		MiddleLeft = 3,
		[EnumMember(Value = "center")]
		Center = 4,
		[EnumMember(Value = "middle-right")]
		MiddleRight = 5,
		[EnumMember(Value = "bottom-left")]
		BottomLeft = 6,
		[EnumMember(Value = "bottom-middle")]
		BottomMiddle = 7,
		[EnumMember(Value = "bottom-right")]
		BottomRight = 8,
	}

	/// <summary>
	/// With no converter attribute here, Json.NET writes these values as integers unless a string
	/// enum converter is configured.
	/// </summary>
	public enum Text3DAnchor
	{
		[EnumMember(Value = "upperLeft")]
		UpperLeft = 0,
		[EnumMember(Value = "upperCenter")]
		UpperCenter = 1,
		[EnumMember(Value = "upperRight")]
		UpperRight = 2,
		[EnumMember(Value = "middleLeft")]
		MiddleLeft = 3,
		[EnumMember(Value = "middleCenter")]
		MiddleCenter = 4,
		[EnumMember(Value = "middleRight")]
		MiddleRight = 5,
		[EnumMember(Value = "lowerLeft")]
		LowerLeft = 6,
		[EnumMember(Value = "lowerCenter")]
		LowerCenter = 7,
		[EnumMember(Value = "lowerRight")]
		LowerRight = 8
	}
}
