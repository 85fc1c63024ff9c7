using UnityEngine;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Targets are registered before scenes load and then receive a texture that the user drops in
	/// at runtime.
	/// </summary>
	public interface ITargetTextureApplier
	{
		/// <summary>
		/// Registers a material to received the target texture at runtime (via drag/drop)
		/// Must be called *before* LoadScenesAsync to work properly
		/// </summary>
		/// <param name="material"></param>
		void AddMaterial(MaterialTargetTexture material);

		/// <summary>
		/// Registers a camera to receive the target texture at runtime (via drag/drop)
		/// Must be called *before* LoadScenesAsync to work properly
		/// </summary>
		/// <param name="camera"></param>
		void AddCamera(Camera camera);

		/// <summary>
		/// Returns true if the camera was registered through AddCamera.
		/// </summary>
		bool HasCameraBeenReferenced(Camera camera);
	}
}
