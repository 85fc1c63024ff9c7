/*
 * Object animation timeline fragment that adds a clip name, read from the "clipName" key, to the
 * base fragment fields.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class ObjectAnimationFragment : BaseTimeLineFragment
	{
		public const string EFFECTOR_TYPE = "objectAnimation";
		public const string CLIP_NAME_KEY = "clipName";

		[JsonProperty(CLIP_NAME_KEY)]
		public string ClipName { get; set; }
	}
}
