/*
 * Supplies ghost materials for a renderer and owns a depth pre-pass overlay for it. The
 * constructor makes a single Custom/Ghost material and repeats it in every slot of GhostMaterials,
 * so one SetAlpha call changes all slots at once. Enable and Disable toggle only the pre-pass
 * overlay.
 */
using UnityEngine;

public class GhostEffectRenderer : Scope.IGhostEffectRenderer
{
    public Material[] GhostMaterials { get; }
    private readonly Material GhostMaterial;

    public void SetAlpha(float alpha)
    {
        GhostMaterial.SetColor("_GhostColor", GetGhostColorWithAlpha(alpha));
    }

    public static readonly Color GhostColor = new Color(0f, 0.918f, 1f, 1f);

    private Color GetGhostColorWithAlpha(float alpha)
    {
        Color ghostColor = GhostColor;
        // Scales the base alpha of 1, so SetAlpha(0.5f) gives alpha 0.5.
        ghostColor.a *= alpha;
        return ghostColor;
    }

    private readonly GhostEffectDepthPrePassRenderer DepthPrePass;

    public GhostEffectRenderer(Renderer renderer)
    {
        GhostMaterial = new Material(Shader.Find("Custom/Ghost"));

        GhostMaterials = new Material[renderer.sharedMaterials.Length];
        for (int i = 0; i < renderer.sharedMaterials.Length; i++)
        {
            GhostMaterials[i] = GhostMaterial;
        }

        DepthPrePass = new GhostEffectDepthPrePassRenderer(renderer);
    }

    public void Enable()
    {
        DepthPrePass.Enable();
    }

    public void Disable()
    {
        DepthPrePass.Disable();
    }
}
