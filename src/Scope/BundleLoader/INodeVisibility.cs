/*
 * Per-node visibility overrides with separate device and standalone values and optional material
 * indices, all settable.
 */
namespace Scope.BundleLoader
{
    public interface INodeVisibility
    {
        // Visibility options from Device Architect
        string DeviceVisibility { get; set; }
        string StandaloneVisibility { get; set; }
        bool OverrideParentVisibility { get; set; }
        /// <summary>
        /// Nullable, so no material index may be given.
        /// </summary>
        int? DeviceMaterial { get; set; }
        int? StandaloneMaterial { get; set; }
        int NodeIndex { get; set; }
    }
}
