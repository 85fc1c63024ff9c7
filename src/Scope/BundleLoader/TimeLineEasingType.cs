/*
 * Names the easing curves by their JSON strings, such as "easeInOutCubic". The values are
 * implicit, running from 0 for Linear up to 13 for PingPong, so inserting a member renumbers every
 * later one. With no converter attribute on the type, Json.NET uses those integers unless a string
 * enum converter is configured.
 */
using System.Runtime.Serialization;

namespace Scope.BundleLoader
{
	public enum TimeLineEasingType
	{
		[EnumMember(Value = "linear")]
		Linear,
		[EnumMember(Value = "easeInQuad")]
		EaseInQuad,
		[EnumMember(Value = "easeOutQuad")]
		EaseOutQuad,
		[EnumMember(Value = "easeInOutQuad")]
		EaseInOutQuad,
		[EnumMember(Value = "easeInCubic")]
		EaseInCubic,
		[EnumMember(Value = "easeOutCubic")]
		EaseOutCubic,
		[EnumMember(Value = "easeInOutCubic")]
		EaseInOutCubic,
		[EnumMember(Value = "easeInQuart")]
		EaseInQuart,
		[EnumMember(Value = "easeOutQuart")]
		EaseOutQuart,
		[EnumMember(Value = "easeInOutQuart")]
		EaseInOutQuart,
		[EnumMember(Value = "easeInQuint")]
		EaseInQuint,
		[EnumMember(Value = "easeOutQuint")]
		EaseOutQuint,
		[EnumMember(Value = "easeInOutQuint")]
		EaseInOutQuint,
		[EnumMember(Value = "pingPong")]
		PingPong
	}
}
