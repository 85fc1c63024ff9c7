using TMPro;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Customized Scope Asset class. This overrides the IScopeAsset abstraction/interface which is implemented in AbstractScopeAsset.cs
    /// The hierarchy IScopeAsset <- AbstractScopeAsset <- ScopeAsset can be copied to create a customized ScopeAsset like this Create2ScopeAsset.
    /// 
    /// Differences in IScopeAsset implementations are in visibility and modeability.
    /// 
    /// All visibility is 'Always' for this class.
    /// 
    /// </summary>
    public class Create2ScopeAsset : ScopeAsset
    {
        /// <summary>
        /// Every instance reports itself as modeable, including the ones created for renderable
        /// children below.
        /// </summary>
        public override bool IsModeable => true;

        /// <summary>
        /// Create2ScopeAsset can have a child representation that is not an asset itself.
        /// We need to then push down all ScopeAsset information to such child objects.
        /// </summary>
        public void AddDefaultAssetToRenderableChildren()
        {
            // Starts at this object's own transform, so the walk covers every descendant but never
            // this object itself.
            AddDefaultAssetToRenderableChildren(transform);
        }

        private void AddDefaultAssetToRenderableChildren(Transform parent)
        {
            // Recursion continues below every child, including children that already carry a
            // Create2ScopeAsset, so nested renderers still get one.
            foreach(Transform child in parent)
            {
                // Exclude TMP_SubMesh as this mesh is instantiated as soon as a VR device is identified as the TMP works around the Unity UI loop.
                if (child.gameObject.GetComponent<Create2ScopeAsset>() == null &&
                    child.gameObject.GetComponent<Renderer>() != null)
                {
                    // Only objects with a Renderer and no existing Create2ScopeAsset are given
                    // one, so repeated calls add no duplicates.
                    AddDefaultAsset(child.gameObject);
                }

                AddDefaultAssetToRenderableChildren(child);
            }
        }

        private void AddDefaultAsset(GameObject gameObject)
        {
            // Do not alter TMP_SubMesh in this context.
            if (gameObject.GetComponent<TMP_SubMesh>() != null)
                return;

            // The new component is a Create2ScopeAsset, so a later walk skips this object when
            // adding components.
            var asset = gameObject.AddComponent<Create2ScopeAsset>();

            // Enable-able by create2 only, not detached. But device can override as for visibility.
            asset.StandaloneVisibility = Visibility.Solid;
            asset.DeviceVisibility = Visibility.Solid;
            // Children keep their own Create2Only visibility instead of inheriting the parent's.
            asset.OverrideParentVisibility = false;
        }
    }
}
