/*
 * Wraps the RenderTexture constructor; nothing here keeps the result, so the caller owns it.
 */
namespace Scope.BundleLoader
{
    using UnityEngine;
    using UnityEngine.Rendering;

    public class RenderTextureFactory : IRenderTextureFactory
    {
        public RenderTexture CreateRenderTexture(RenderTextureDescriptor descriptor)
        {
            return new RenderTexture(descriptor);
        }
    }
}
