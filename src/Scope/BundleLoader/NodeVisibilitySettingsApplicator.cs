/*
 * Applies per-node visibility settings to the imported scene. ApplyAsync resolves the node,
 * converts its device and standalone visibility strings, and loads any custom materials by index.
 * It then writes everything onto a Create2ScopeAsset component, adding one only when some setting
 * differs from plain solid with no override. A missing node, a material load error or a component
 * that cannot be added raises FailedToApplyNodeVisibilityException. An unknown visibility string
 * throws NotImplementedException instead.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class FailedToApplyNodeVisibilityException : Exception
    {
        public FailedToApplyNodeVisibilityException(string message) : base(message) { }
        public FailedToApplyNodeVisibilityException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class NodeVisibilitySettingsApplicator : INodeVisibilityApplicator
    {
        private readonly IGLTFSceneImportContext context;

        public NodeVisibilitySettingsApplicator(IGLTFSceneImportContext context)
        {
            this.context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public async Task ApplyAsync(INodeVisibility nodeVisibilitySettings)
        {
            Transform node = context.GetTransformForIndex(nodeVisibilitySettings.NodeIndex);
            if (node == null)
            {
                throw new FailedToApplyNodeVisibilityException($"Failed to get node for index {nodeVisibilitySettings.NodeIndex}");
            }

            // Both strings are converted before any material loads, so a bad visibility value
            // fails without awaiting anything.
            Visibility deviceVisibility = GetVisibilityFromProperty(nodeVisibilitySettings.DeviceVisibility);
            Visibility standaloneVisibility = GetVisibilityFromProperty(nodeVisibilitySettings.StandaloneVisibility);
            Material deviceCustomMaterial = null;
            Material standaloneCustomMaterial = null;

            // Materials load one after the other, device first. A failure is rewrapped with the
            // index and node name, and the standalone material is then not loaded.
            try
            {
                if (nodeVisibilitySettings.DeviceMaterial != null)
                {
                    deviceCustomMaterial = await context.GetMaterialForIndexAsync(nodeVisibilitySettings.DeviceMaterial.Value);
                }
            }
            catch (Exception exception)
            {
                throw new FailedToApplyNodeVisibilityException(
                    $"Failed to load custom material for device visibility with index {nodeVisibilitySettings.DeviceMaterial.Value} for {node.name}", exception);
            }

            try
            {
                if (nodeVisibilitySettings.StandaloneMaterial != null)
                {
                    standaloneCustomMaterial = await context.GetMaterialForIndexAsync(nodeVisibilitySettings.StandaloneMaterial.Value);
                }
            }
            catch (Exception exception)
            {
                throw new FailedToApplyNodeVisibilityException(
                    $"Failed to load custom material for standalone visibility with index {nodeVisibilitySettings.StandaloneMaterial.Value} for {node.name}", exception);
            }

            bool overrideParentVisibility = nodeVisibilitySettings.OverrideParentVisibility;
            // True when anything differs from the plain case: solid on both sides, no parent
            // override and no custom materials.
            bool requiresAssetComponent = overrideParentVisibility
                || deviceVisibility != Visibility.Solid
                || standaloneVisibility != Visibility.Solid
                || deviceCustomMaterial != null
                || standaloneCustomMaterial != null;

            Create2ScopeAsset scopeAsset = node.gameObject.GetComponent<Create2ScopeAsset>();
            // An existing component is reused even when nothing is required, so it is still
            // rewritten; in the plain case that resets it to solid with no materials.
            if (scopeAsset == null && requiresAssetComponent)
            {
                scopeAsset = node.gameObject.AddComponent<Create2ScopeAsset>();
            }

            if (scopeAsset != null)
            {
                // Children are prepared before the visibility properties are assigned.
                scopeAsset.AddDefaultAssetToRenderableChildren();
                scopeAsset.DeviceVisibility = deviceVisibility;
                scopeAsset.StandaloneVisibility = standaloneVisibility;
                scopeAsset.OverrideParentVisibility = overrideParentVisibility;
                scopeAsset.DefaultCustomDeviceMaterial = deviceCustomMaterial;
                scopeAsset.DefaultCustomStandaloneMaterial = standaloneCustomMaterial;
            }
            else if (requiresAssetComponent)
            {
                // Reached only when AddComponent returned null for a node that needs the
                // component.
                throw new FailedToApplyNodeVisibilityException($"Failed to add a required Create2ScopeAsset to {node.name}");
            }
        }

        private Visibility GetVisibilityFromProperty(string property)
        {
            // A null or unrecognised string matches no case and throws, which also covers a key
            // missing from the JSON.
            switch (property)
            {
                case VisibilitySettings.HIDDEN:
                    return Visibility.Hidden;
                case VisibilitySettings.GHOSTED:
                    return Visibility.Ghosted;
                case VisibilitySettings.CUSTOM:
                    return Visibility.Custom;
                case VisibilitySettings.SOLID:
                    return Visibility.Solid;
            }

            throw new NotImplementedException($"No implementation for visibility mode {property}");
        }

        public static class VisibilitySettings
        {
            public const string SOLID = "solid";
            public const string HIDDEN = "hidden";
            public const string GHOSTED = "ghosted";
            public const string CUSTOM = "custom";
        }
    }
}
