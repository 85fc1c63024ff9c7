/*
 * Creates a RenderTexture from a descriptor.
 */
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IRenderTextureFactory
	{
		RenderTexture CreateRenderTexture(RenderTextureDescriptor descriptor);
	}
}
