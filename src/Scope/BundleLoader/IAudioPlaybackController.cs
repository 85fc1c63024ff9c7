/*
 * Audio playback contracts: a builder turns deserialized audio source data into a controller
 * asynchronously, and a factory binds a clip and asset id to a GameObject.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IAudioPlaybackController
	{
		public AssetId AudioAssetId { get; }
		public bool IsPlaying { get; }
		public bool Loop { get; set; }
		public float Volume { get; set; }
		public bool Is3D { get; set; }
		public float Range { get; set; }

		public void Play();
		public void Stop();
	}

	public interface IAudioPlaybackControllerBuilder
	{
		public Task<IAudioPlaybackController> BuildAsync(IAudioSourceData data);
	}

	public interface IAudioPlaybackControllerFactory
	{
		public IAudioPlaybackController Create(GameObject gameObject, AssetId assetId, AudioClip clip);
	}
}
