/*
 * When the event fires, overrides the asset's visibility and, for Custom visibility with a
 * material assigned, its custom material. When the timeline loops, it clears those overrides
 * again.
 */
using System;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class VisibilityToggleEventAnimation : EventAnimation
    {
        private ScopeAsset _scopeAsset;
        private readonly IVisibilityManager visibilityManager;

        public Visibility TargetVisibility { get; set; }

        public Material CustomMaterial { get; set; }

        /// <summary>
        /// Looked up on the same GameObject on first use and cached; Unity's null check repeats the
        /// lookup while the component is absent.
        /// </summary>
        private ScopeAsset ScopeAsset
        {
            get
            {
                if (_scopeAsset == null)
                {
                    _scopeAsset = gameObject.GetComponent<ScopeAsset>();
                }

                return _scopeAsset;
            }
        }

        public VisibilityToggleEventAnimation(IVisibilityManager visibilityManager)
        {
            this.visibilityManager = visibilityManager ?? throw new ArgumentNullException(nameof(visibilityManager));
        }

        protected override void SetupInitialState()
        {
            visibilityManager.ClearVisibilityOverride(ScopeAsset, true);

            // Uses the same condition as InvokeEvent, so the custom material override is cleared
            // only in the case where one was set.
            if (TargetVisibility == Visibility.Custom && CustomMaterial != null)
            {
                visibilityManager.ClearCustomMaterialOverride(ScopeAsset, true);
            }
        }

        protected override void InvokeEvent()
        {
            visibilityManager.OverrideVisibility(ScopeAsset, TargetVisibility, VisibilityOverrideSource.Animation, true);

            // A custom material is applied only for Custom visibility and only when one is
            // assigned.
            if (TargetVisibility == Visibility.Custom && CustomMaterial != null)
            {
                visibilityManager.OverrideCustomMaterial(ScopeAsset, CustomMaterial, VisibilityOverrideSource.Animation, true);
            }
        }
    }
}
