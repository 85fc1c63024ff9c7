using System;
using System.Collections.Generic;
using System.Linq;
using Scope.Core;
using UnityEngine;

namespace Scope {
    /// <summary>
    /// Implementation of the visibility system.
    /// It calculates efficient visibility data structures based on groups and asset data.
    /// Then it presents an interface to set the modality and visibility for a list of assets.
    /// 
    /// Terminology (because coming up with good names is hard):
    ///     State: The state of the current visibility settings.
    ///     Mode: The settings in a group.
    ///     Visibility: A ScopeAsset property.
    /// </summary>
    public class VisibilityManager : IServiceImplementer, IVisibilityManager {
        /// <summary>
        /// This list isn't supposed to be traversed in order, but we treat it like a tree anyway.
        /// Stored in this service, so it doesn't have to be passed around.
        /// </summary>
        private IEnumerable<ScopeAsset> scopeAssetsBreadthFirst;

        /// <summary>
        /// For each modality, there is a dictionary, mapping all in-scope assets to their visibility.
        /// </summary>
        private Dictionary<Modality, Dictionary<ScopeAsset, Visibility>> lookupLookup;


        public VisibilityManager() {
        }

        public void CleanUp() {
        }


        /// <summary>
        /// Take the groups, and calculate an efficient data structure for the visibility lookups, for each modality.
        /// If multiple Modes, or "ShowMode"s, which is what the groups will return, would overlap, the more visible mode wins.
        /// If one group which the asset is in, has visibility "Hide", but another has visibility "Show",
        /// the asset will end up as "Show".
        ///
        /// This data structure is stored in this service. Consumers of this service will maintain
        /// a list of scopeAssetsBreadthFirst
        /// </summary>
        public void Activate(List<Group> groups, IEnumerable<ScopeAsset> scopeAssetsBreadthFirst) {
            // The sequence is stored, not copied, so later enumeration reflects whatever the
            // caller's collection holds at that time, and it may be enumerated more than once.
            this.scopeAssetsBreadthFirst = scopeAssetsBreadthFirst;

            // Only Device and Standalone get a lookup; any other modality passed to
            // SetVisibilityAndModality or used by RecalculateChildren throws KeyNotFoundException.
            lookupLookup = new Dictionary<Modality, Dictionary<ScopeAsset, Visibility>> {
                { Modality.Device, GetLookupForModality(groups, Modality.Device) },
                { Modality.Standalone, GetLookupForModality(groups, Modality.Standalone) }
            };
        }


        /// <summary>
        /// Builds the per-modality map from asset to the visibility its groups force on it. Assets
        /// in no applicable group are absent and fall back to inherited visibility later.
        /// </summary>
        private Dictionary<ScopeAsset, Visibility> GetLookupForModality(List<Group> groups, Modality modality) {
            var lookup = new Dictionary<ScopeAsset, Visibility>();

            foreach (var group in groups) {
                var showMode = group.VisibilityFor(modality);
                // Groups that don't apply to this modality contribute nothing, not even a Hide.
                if (showMode == ShowMode.Default) {
                    continue;
                }

                var ourVisibility = showMode.AsVisibility();

                // Apply change in visibility to all assets on channels of the group
                foreach (var asset in group.Channels.Select(c => c.scopeAsset)) {
                    // The first group to reach an asset always sets it; later groups only raise
                    // it, so the most visible group wins.
                    if (!lookup.ContainsKey(asset) || ourVisibility.MoreVisible(lookup[asset])) {
                        lookup[asset] = ourVisibility;
                    }
                }
            }

            return lookup;
        }


        /// <summary>
        /// This method orchestrates all asset settings for visibility, modality and material overrides.
        /// </summary>
        /// <param name="modality">The modality to use for lookup and overrides</param>
        public void SetVisibilityAndModality(Modality modality) {
            // Get the right dictionary for the modality we want.
            var lookup = lookupLookup[modality];

            // Order matters: parents must be assigned before children, because inherited
            // visibility and custom materials read the parent's already-updated values.
            foreach (var asset in scopeAssetsBreadthFirst) {
                // Unity overrides `!=` (`Object.CompareBaseObjects()`) to handle deleted game objects,
                // so we have to make sure that the asset actually exists.
                if (asset == null) {
                    continue;
                }

                // change the modality for the asset. It'll be different for FMSD.
                asset.Modality = modality;

                // change the visibility of the asset, which will propagate through to all parents
                // as a triggered event.
                asset.Visibility = ComputeVisibility(asset, lookup);

                // Runs after the visibility is set, since material inheritance depends on the
                // asset's and parent's Visibility being Custom.
                TryInheritCustomMaterial(asset, modality);
            }
        }

        #region Per Asset Overrides

        /// <summary>
        /// Uses the SDK's current modality, not the one last passed to SetVisibilityAndModality;
        /// both must agree for the lookup to match.
        /// </summary>
        public void OverrideVisibility(ScopeAsset asset, Visibility visibility, VisibilityOverrideSource source, bool recalculateChildren = true) {
            asset.SetVisibilityOverride(true, visibility, source);
            TryInheritCustomMaterial(asset, ScopeSDK.sdk.Modality);
            
            if (recalculateChildren) {
                // Children inherit from this asset, so without this they keep visibility and
                // materials computed from its old state.
                RecalculateChildren(asset);
            }
        }

        public void ClearVisibilityOverrides(IEnumerable<ScopeAsset> assets, VisibilityOverrideSource? overrideSource = null, bool recalculateChildren = true) {
            foreach (var asset in assets) {
                // A null source clears every override; otherwise only overrides set by that source
                // are removed.
                if (overrideSource != null && overrideSource != asset.VisibilityOverrideSource) {
                    continue;
                }

                ClearVisibilityOverride(asset, recalculateChildren);
            }
        }

        public void ClearVisibilityOverride(ScopeAsset asset, bool recalculateChildren = true) {
            asset.ClearVisibilityOverride();
            TryInheritCustomMaterial(asset, ScopeSDK.sdk.Modality);
            
            if (recalculateChildren) {
                RecalculateChildren(asset);
            }
        }

        public void OverrideCustomMaterial(ScopeAsset asset, Material material, VisibilityOverrideSource source, bool recalculateChildren = true) {
            asset.OverrideCustomMaterial(material, source);
            TryInheritCustomMaterial(asset, ScopeSDK.sdk.Modality);
            
            if (recalculateChildren) {
                RecalculateChildren(asset);
            }
        }

        public void ClearCustomMaterialOverrides(IEnumerable<ScopeAsset> assets, VisibilityOverrideSource? overrideSource = null, bool recalculateChildren = true) {
            foreach (var asset in assets) {
                // A null source clears every material override; otherwise only those set by that
                // source.
                if (overrideSource != null && overrideSource != asset.CustomMaterialOverrideSource) {
                    continue;
                }

                ClearCustomMaterialOverride(asset, recalculateChildren);
            }
        }

        public void ClearCustomMaterialOverride(ScopeAsset asset, bool recalculateChildren = true) {
            asset.ClearCustomMaterialOverride();
            TryInheritCustomMaterial(asset, ScopeSDK.sdk.Modality);
            
            if (recalculateChildren) {
                RecalculateChildren(asset);
            }
        }

        #endregion


        #region Inner workings

        /// <summary>
        /// Re-evaluates every setting and resets the asset's settings for the given asset using the current modality.
        /// </summary>
        /// <param name="asset"></param>
        private void RecalculateChildren(ScopeAsset asset) {
            // Requires Activate to have run; otherwise lookupLookup is null.
            var modality = ScopeSDK.sdk.Modality;
            var lookup = lookupLookup[modality];

            // Assumes AllAssetsInSubtree lists parents before children, as with the breadth-first
            // list.
            foreach (var i in asset.AllAssetsInSubtree) {
                // The asset given to the function has already been reset.
                // We're only concerned with its children.
                if (i != asset) {
                    i.Visibility = ComputeVisibility(i, lookup);
                    TryInheritCustomMaterial(i, modality);
                }
            }
        }


        // ReSharper disable once InconsistentNaming
        private Visibility ComputeVisibility(ScopeAsset asset, Dictionary<ScopeAsset, Visibility> lookup) {
            // A group assignment always wins over inheritance.
            return lookup.TryGetValue(asset, out var visibility) ? visibility : ComputeInheritedVisibility(asset);
        }

        private static Visibility ComputeInheritedVisibility(ScopeAsset asset) {
            // A root asset behaves as if its parent were Solid.
            var parentIsOnScreen = asset.Parent != null ? asset.Parent.Visibility : Visibility.Solid;

            // A child is never more visible than its parent unless it overrides parent visibility;
            // e.g. parent Hidden with default Solid gives Hidden, while parent Solid with default
            // Hidden gives Hidden, the asset's own default.
            return parentIsOnScreen.MoreVisible(asset.DefaultState) || asset.OverrideParentVisibility ? asset.DefaultState : parentIsOnScreen;
        }


        private static void TryInheritCustomMaterial(ScopeAsset asset, Modality modality) {
            switch (modality) {
                case Modality.Standalone:
                    asset.CustomStandaloneMaterial = ComputeCustomMaterial(asset, modality);
                    break;

                case Modality.Device:
                    asset.CustomDeviceMaterial = ComputeCustomMaterial(asset, modality);
                    break;

                default:
                    Debug.LogException(new NotImplementedException($"[${nameof(VisibilityManager)}] -- Modality not supported: {modality}"));
                    break;
            }
        }

        private static Material ComputeCustomMaterial(ScopeAsset asset, Modality modality) {
            // Inheriting a material only makes sense when both this asset and its parent are drawn
            // Custom.
            bool IsParentInheritable(ScopeAsset c, ScopeAsset parent) {
                return c.Visibility == Visibility.Custom && parent != null && parent.Visibility == Visibility.Custom;
            }

            var parent = asset.Parent;
            switch (modality) {
                case Modality.Standalone:
                    var standaloneInheritedMat = IsParentInheritable(asset, parent) ? parent.CustomStandaloneMaterial : null;
                    // The asset's own default material takes precedence over one inherited from
                    // the parent.
                    return asset.DefaultCustomStandaloneMaterial ?? standaloneInheritedMat;

                case Modality.Device:
                    var deviceInheritedMat = IsParentInheritable(asset, parent) ? parent.CustomDeviceMaterial : null;
                    return asset.DefaultCustomDeviceMaterial ?? deviceInheritedMat;

                default:
                    Debug.LogException(new NotImplementedException($"[${nameof(VisibilityManager)}] -- Modality not supported: {modality}"));
                    return null;
            }
        }

        #endregion
    }
}
