/*
 * Video playback states; Stopped is 0 and so is the default.
 */
namespace Scope
{
	public enum VideoState {
		Stopped,
		Playing,
		Paused
	}
}
