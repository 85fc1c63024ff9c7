/*
 * Toggles a user visibility override on one asset. A firing applies the target visibility, along
 * with the custom material when the target is Custom, and a firing while the asset already shows
 * that state clears the override instead. The choice is made fresh each time from the asset's
 * current visibility and material rather than from a stored flag, so changes made elsewhere affect
 * which branch runs.
 */
using System;
using UnityEngine;

namespace Scope
{
    public class VisibilityToggleTrigger : ITrigger
    {
        public ScopeAsset ScopeAsset { get { return scopeAsset; } }

        readonly IVisibilityManager visibilityManager;
        readonly Visibility targetVisibility;
        readonly Material customMaterial;
        readonly ScopeAsset scopeAsset;

        public bool SynchronizeSelectionEvent { get { return true; } }

        public VisibilityToggleTrigger(
            IVisibilityManager visibilityManager, Visibility targetVisibility, Material customMaterial, ScopeAsset scopeAsset)
        {
            this.visibilityManager = visibilityManager ?? throw new ArgumentNullException(nameof(visibilityManager));
            this.targetVisibility = targetVisibility;
            this.customMaterial = customMaterial;
            this.scopeAsset = scopeAsset;
        }

        public void Action()
        {
            ToggleVisibility();
        }


        void ToggleVisibility()
        {
            // The override is applied when the visibility differs, or when the target is Custom
            // and this trigger's material differs from the current override. For example, an asset
            // already Custom with material A and a trigger holding B gets B applied instead of
            // being cleared.
            if (scopeAsset.Visibility != targetVisibility ||
                (targetVisibility == Visibility.Custom &&
                 customMaterial != null &&
                 customMaterial != scopeAsset.CustomMaterialOverride))
            {
                // Assign the override
                visibilityManager.OverrideVisibility(scopeAsset, targetVisibility, VisibilityOverrideSource.User, true);
                if (targetVisibility == Visibility.Custom && customMaterial != null)
                {
                    visibilityManager.OverrideCustomMaterial(scopeAsset, customMaterial, VisibilityOverrideSource.User, true);
                }
            }
            else
            {
                // Clear the override
                visibilityManager.ClearVisibilityOverride(scopeAsset, true);
                // The material override is cleared only when this trigger carries one of its own,
                // so a Custom trigger with a null material clears only the visibility.
                if (targetVisibility == Visibility.Custom && customMaterial != null)
                {
                    visibilityManager.ClearCustomMaterialOverride(scopeAsset, true);
                }
            }
        }
    }
}
