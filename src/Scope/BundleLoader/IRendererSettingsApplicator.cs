/*
 * Applies performance settings to renderers, with a separate method for skinned mesh renderers.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IRendererSettingsApplicator
	{
		public void ApplyHighPerformanceSettings(Renderer renderer);
		public void ApplySkinnedMeshSettings(SkinnedMeshRenderer skin);
	}
}
