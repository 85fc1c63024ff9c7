/*
 * Timeline fragment that invokes an event on a target, read from JSON with opt-in members. Target
 * is read by name through StringEnumConverter using the EnumMember strings, while Params stays a
 * raw JToken. DeserializeParamData must be called after deserialization to convert Params into the
 * typed property that matches Target; until then those typed properties hold their defaults.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.Serialization;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class EventInvocationFragment : BaseTimeLineFragment
	{
		public enum TargetType
		{
			[EnumMember(Value = "visibilityToggle")]
			VisibilityToggle,

			[EnumMember(Value = "moveToStep")]
			MoveToStep,

			[EnumMember(Value = "calloutToggle")]
			CalloutToggle,

			[EnumMember(Value = "alignment")]
			Alignment
		}

		public enum VisibilityToggleParams
		{
			[EnumMember(Value = "hidden")]
			Hidden,

			[EnumMember(Value = "ghosted")]
			Ghosted,

			[EnumMember(Value = "custom")]
			Custom,

			[EnumMember(Value = "solid")]
			Solid
		}

		/// <summary>
		/// Same strings as the CalloutToggle and Alignment EnumMember values.
		/// </summary>
		public const string CALLOUT_TOGGLE_TARGETTYPE_STRING = "calloutToggle";
		public const string ALIGNMENT_TARGETTYPE_STRING = "alignment";

		public const string TARGET_KEY = "target";
		public const string PARAMS_KEY = "params";
		public const string CUSTOM_MATERIAL_KEY = "customMaterial";

		public const string EFFECTOR_TYPE = "eventInvocation";

		/// <summary>
		/// The target to invoke the event on.
		/// </summary>
		[JsonProperty(TARGET_KEY)]
		[JsonConverter(typeof(StringEnumConverter))]
		public TargetType Target { get; set; }

		/// <summary>
		/// Parameter for event invocation. Can be a string like "activeRequiredChildAssetGuid" or json object.
		/// </summary>
		[JsonProperty(PARAMS_KEY)]
		public JToken Params { get; set; }

		/// <summary>
		/// Material index for the when a <see cref="VisibilityToggleParams"/> is being invoked.
		/// </summary>
		[JsonProperty(CUSTOM_MATERIAL_KEY)]
		public int? CustomMaterial { get; set; }

		/// <summary>
		/// Has no JsonProperty, so under opt-in serialization it is never read from JSON; only
		/// DeserializeParamData sets it, as with the two properties below.
		/// </summary>
		public VisibilityToggleParams TargetVisibilityParam { get; set; }

		public string StepGuidParam { get; set; }

		public string AlignmentTrackableIdParam { get; set; }

		public void DeserializeParamData()
		{
			switch (Target)
			{
				case TargetType.VisibilityToggle:
					// Params is used without a null check here, so a visibility toggle needs a
					// params value.
					TargetVisibilityParam = Params.ToObject<VisibilityToggleParams>();
					break;
				case TargetType.MoveToStep:
					// As above, a move-to-step target needs params present; the token's text
					// becomes the step guid string.
					StepGuidParam = Params.ToString();
					break;
				case TargetType.Alignment:
					// Null-conditional: missing params leave AlignmentTrackableIdParam null
					// instead of throwing.
					AlignmentTrackableIdParam = Params?.ToString();
					break;
				// Callout toggles have no typed parameter, so Params is left unconverted.
				case TargetType.CalloutToggle:
					break;
				// Reached only when Target holds a value outside the four declared members.
				default:
					throw new Exception(string.Format("Fragment of type {0} has invalid target type: {1}", typeof(EventInvocationFragment).Name, Target));
			}
		}
	}
}
