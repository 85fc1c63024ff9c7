/*
 * Translation timeline fragment: a vector amount and the space it applies in, read by name
 * ("local" or "world") through StringEnumConverter.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class TransformTranslateFragment : BaseTimeLineFragment
	{
		public enum TransformationSpace
		{
			[EnumMember(Value = "local")]
			Local,

			[EnumMember(Value = "world")]
			World
		}

		public const string TRANSLATION_AMOUNT_KEY = "translationAmount";

		public const string EFFECTOR_TYPE = "transformTranslate";
		public const string SPACE_KEY = "space";

		[JsonProperty(TRANSLATION_AMOUNT_KEY)]
		public SerializableVector3 TranslationAmount { get; set; }

		/// <summary>
		/// Without a space key the initializer keeps World, not Local, the enum's first member.
		/// </summary>
		[JsonProperty(SPACE_KEY)]
		[JsonConverter(typeof(StringEnumConverter))]
		public TransformationSpace Space { get; set; } = TransformationSpace.World;
	}
}
