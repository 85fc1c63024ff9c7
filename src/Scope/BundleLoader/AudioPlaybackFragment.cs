/*
 * Audio playback timeline fragment that adds only its effector type tag to the shared base
 * fragment fields.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	[JsonObject(MemberSerialization.OptIn)]
	public class AudioPlaybackFragment : BaseTimeLineFragment
	{
		public const string EFFECTOR_TYPE = "audioPlayback";
	}
}
