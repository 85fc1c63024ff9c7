/*
 * Overlay effect whose copied renderer uses the shared depth pre-pass material from MaterialCache.
 */
using UnityEngine;
using Scope;

public class GhostEffectDepthPrePassRenderer : EffectRenderer
{
    public GhostEffectDepthPrePassRenderer(Renderer parentRenderer) : base(parentRenderer)
    {
    }

    protected override Material GetMaterial()
    {
        return MaterialCache.Instance.DepthPrePass;
    }
}
