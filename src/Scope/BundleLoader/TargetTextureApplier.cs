using System.Collections.Generic;
using System.Linq;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Pairs cameras with materials that render into their targets, in whichever order each
	/// arrives; every known camera and every pending material is kept for later matches.
	/// </summary>
	public class TargetTextureApplier : ITargetTextureApplier
	{
		/// <summary>
		/// Deserialization of bundle data requires this class, which in order to perform the
		/// task requires that the cameras are created before the render textures.  Some of
		/// the cameras feeding render textures might not have been created yet.
		/// </summary>
		public void AddMaterial(MaterialTargetTexture material)
		{
			// Walks backward so RemoveAt does not shift entries not yet visited; the newest added
			// camera is tried first and the first match wins.
			for (var index = deserializedCameras.Count - 1; index >= 0; index--)
			{
				var candidate = deserializedCameras[index];

				// We have a reference to a camera that's in the scene but has been destroyed
				// We can remove this reference because it's no longer valid.
				if (!candidate.HasCamera)
				{
					deserializedCameras.RemoveAt(index);
					continue;
				}

				// Destroyed references have already been dropped, so a matched material is only
				// given a live camera.
				if (material.IsMatchingCamera(candidate))
				{
					material.SetTargetTexture(candidate);
					break;
				}
			}

			// Note: it's critical that the match for the material *is* maintained in
			// case more cameras are added.  That's the reason for storing the camera in
			// the first place.  Even if the material successfully sets its target, it still
			// needs to be maintained in case a camera with a higher priority is discovered
			// matching it.

			unsetMaterials.Add(material);
		}

		/// <summary>
		/// Deserialization of camera data should happen continuously, with new cameras detected after
		/// changing scenarios.
		/// </summary>
		/// <param name="camera"></param>
		public void AddCamera(UnityEngine.Camera camera)
		{
			bool IsDuplicate(TargetCameraReference targetCameraReference)
				=> camera == targetCameraReference.Camera;

			// Comparison is by Unity object equality, so adding the same camera twice leaves one
			// reference.
			if (deserializedCameras.Where(IsDuplicate).Any())
			{
				// Camera has already been added
				return;
			}

			var cameraReference = new TargetCameraReference(camera);
			deserializedCameras.Add(cameraReference);

			// Now look for any matching materials that have not been set
			for (var index = unsetMaterials.Count - 1; index >= 0; index--)
			{
				var candidate = unsetMaterials[index];

				if (candidate.IsMatchingCamera(cameraReference))
				{
					// The material stays listed, so a camera added later can still take it over.
					candidate.SetTargetTexture(cameraReference);
				}
			}
		}

		public bool HasCameraBeenReferenced(UnityEngine.Camera camera)
		{
			// Used for mobile scope where POVs are their own camera
			if (deserializedCameras is null)
			{
				return false;
			}

			// Unity equality makes a destroyed camera compare equal to null, so a null argument
			// can match a dead reference.
			var reference = deserializedCameras.Where(cam => cam.Camera == camera).FirstOrDefault();
			if (reference is null)
			{
				return false;
			}

			return reference.HasCameraBeenReferenced;
		}

		private readonly List<TargetCameraReference> deserializedCameras
			= new List<TargetCameraReference>();
		private readonly List<MaterialTargetTexture> unsetMaterials
			= new List<MaterialTargetTexture>();
	}
}
