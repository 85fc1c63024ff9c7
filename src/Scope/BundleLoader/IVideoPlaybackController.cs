using UnityEngine.Video;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Controls video playback
	/// </summary>
	public interface IVideoPlaybackController
	{
		/// <summary>
		/// If the video is playing
		/// </summary>
		bool IsPlaying { get; }

		/// <summary>
		/// Play the video
		/// </summary>
		void Play();

		/// <summary>
		/// Pause the video
		/// </summary>
		void Pause();

		/// <summary>
		/// Stop video playback
		/// </summary>
		void Stop();

		/// <summary>
		/// Set the volume multiplier for the audio source
		/// </summary>
		/// <param name="value">0-1 </param>
		void SetVolume(float value);
	}
}
