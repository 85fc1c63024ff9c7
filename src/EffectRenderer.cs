/*
 * Base for effects that draw a renderer a second time with a different material. On the first
 * Enable it builds a hidden child object copying the parent's mesh and renderer components, then
 * fills every material slot of the copied renderer with what the subclass's GetMaterial returns.
 * Later Enable and Disable calls only toggle that child's active state.
 */
using UnityEngine;
using Scope;

public abstract class EffectRenderer
{
    public const string OVERLAY_OBJECT_NAME = "EffectRendererOverlay";
    private bool initialized;

    private readonly Renderer parentRenderer;
    private GameObject overlayObject;

    public EffectRenderer(Renderer parentRenderer)
    {
        this.parentRenderer = parentRenderer;
    }
        
    protected abstract Material GetMaterial();

    public void Enable()
    {
        if (!initialized)
        {
            initialized = true;
            CreateOverlay();
        }

        overlayObject.SetActive(true);
    }

    public void Disable()
    {
        // Before the first Enable there is no overlay, so Disable does nothing.
        if (initialized)
        {
            overlayObject.SetActive(false);
        }
    }

    private void CreateOverlay()
    {
        if (overlayObject == null)
        {
            overlayObject = new GameObject(OVERLAY_OBJECT_NAME);
            var baseObject = parentRenderer.gameObject;
            // With worldPositionStays false the new object's default local transform is kept, so
            // the overlay sits exactly on the parent.
            overlayObject.transform.SetParent(baseObject.transform, false);
            // Sharing the layer lets the same cameras and culling masks see the overlay as see the
            // parent.
            overlayObject.layer = baseObject.layer;
            overlayObject.hideFlags = HideFlags.HideInHierarchy;

            if (ComponentCopier.CopyComponents(baseObject, overlayObject, COPY_COMPONENTS))
            {
                //Swap materials for all copied renderers
                int materialCount = parentRenderer.sharedMaterials.Length;
                // One material per slot of the parent: a mesh with three submeshes gets three
                // materials, each from its own GetMaterial call.
                Material[] ghostMaterials = new Material[materialCount];

                for (int i = 0; i < materialCount; i++)
                {
                    ghostMaterials[i] = GetMaterial();
                }

                var newRenderer =
                    overlayObject.GetComponent(parentRenderer.GetType()) as Renderer;
                if (newRenderer != null)
                {
                    newRenderer.sharedMaterials = ghostMaterials;
                }
            }
        }
    }

    private static readonly System.Type[] COPY_COMPONENTS =
    {
        typeof(MeshRenderer),
        typeof(MeshFilter),
        typeof(SkinnedMeshRenderer),
        typeof(SpriteRenderer)
    };
}
