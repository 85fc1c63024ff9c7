/*
 * Playback control for a video card, with its current VideoState.
 */
namespace Scope
{
	public interface IVideoCard
	{
		void Play();
		void Pause();
		void Stop();

		VideoState CurrentState { get; }
	}
}
