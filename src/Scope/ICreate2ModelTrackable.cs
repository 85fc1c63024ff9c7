/*
 * Read-only trackable contract giving a model asset path, an initial pose as orientation,
 * translation and camera, auto-init, a ghost object and advanced options.
 */
using UnityEngine;

namespace Scope 
{
    public interface ICreate2ModelTrackable : IScopeTrackable
    {
        string ModelAssetPath { get; }
        Quaternion InitPoseOrientation { get; }
        Vector3 InitPoseTranslation { get; }
        Camera InitPoseCamera { get; }
        bool AutoInit { get; }
        GameObject GhostGuide { get; }
        ScopeModelTrackableAdvancedOptions AdvancedOptions { get; }
    }
}
