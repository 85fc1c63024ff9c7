/*
 * Maps JSON "graded-assessment" to Graded and "knowledge-check" to Ungraded, so the names differ
 * from the strings.
 */
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Scope.BundleLoader
{
	[JsonConverter(typeof(StringEnumConverter))]
	public enum QuizGradingType
	{
		[EnumMember(Value = "graded-assessment")]
		Graded,
		[EnumMember(Value = "knowledge-check")]
		Ungraded
	}
}
