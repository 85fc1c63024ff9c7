using UnityEngine;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Loads a bundle audio file as an audio clip.
	/// </summary>
	public interface IAudioClipLoader : IAssetLoader<AudioClip>
	{
	}
}
