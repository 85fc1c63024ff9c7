/*
 * Video playback timeline fragment adding a volume; it has no initializer, so a missing "volume"
 * key gives 0.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class VideoPlaybackFragment : BaseTimeLineFragment
	{
		public const string EFFECTOR_TYPE = "videoPlayback";
		public const string VOLUME_KEY = "volume";

		[JsonProperty(VOLUME_KEY)]
		public float Volume { get; set; }
	}
}
