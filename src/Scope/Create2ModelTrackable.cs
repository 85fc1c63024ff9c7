/*
 * Holds the settings for a model-tracked object: asset path, initial pose, optional pose camera,
 * auto-init flag and tuning thresholds. It derives an ID from these values and takes its center
 * and pivot from GhostGuide when one is set, otherwise from the base class.
 */
using UnityEngine;

namespace Scope {
    /// <summary>
    /// ScopeModelTrackable is used to manage the tracking of 3D objects in Scope.
    /// and stores the relevant information for using Model Tracking or Pose Detection/Estimation
    /// </summary>
    public class Create2ModelTrackable : AbstractScopeTrackable, ICreate2ModelTrackable {
        public string ModelAssetPath { get; set; }

        public Quaternion InitPoseOrientation { get; set; }

        public Vector3 InitPoseTranslation { get; set; } = Vector3.zero;

        /// <summary>
        /// if this is set, use it for relative camera pose computation instead of nearest-neighbor interpolation
        /// </summary>
        public Camera InitPoseCamera { get; set; } = null;

        public bool AutoInit { get; set; }

        /// <summary>
        /// ?? binds looser than +, so without a tracker index the result is the base ID followed by
        /// the tuple hash. InitPoseCamera and GhostGuide are not part of the hash.
        /// </summary>
        public override string PseudoUniqueID => Create2TrackerIndex?.ToString() ?? base.PseudoUniqueID + (ModelAssetPath, InitPoseOrientation, InitPoseTranslation, AutoInit).GetHashCode();

        public GameObject GhostGuide { get; set; }

        public override Vector3 Center {
            get {
                if (GhostGuide != null) {
                    // Only a Renderer on GhostGuide itself is checked, not its children; its
                    // world-space bounds center is returned.
                    var renderer = GhostGuide.GetComponent<Renderer>();
                    if (renderer != null) {
                        return renderer.bounds.center;
                    }
                }

                return base.Center;
            }
        }

        /// <summary>
        /// Set once GhostGuide exists and never cleared here, so later changes to the guide or its
        /// meshes keep the old pivot. While GhostGuide is null, the base pivot is returned and
        /// nothing is cached.
        /// </summary>
        private Vector3? cachedPivot;

        public override Vector3 Pivot {
            get {
                if (cachedPivot != null) {
                    return (Vector3)cachedPivot;
                }
                if (GhostGuide == null) {
                    return base.Pivot;
                }
                cachedPivot = Util.ComputeLocalBoundsFromMeshRenderers(GhostGuide.transform).center;
                return (Vector3)cachedPivot;
            }
        }

        public override string ToString() {
            return base.ToString() + $"\nModelAssetPath: {ModelAssetPath}, \nInitPoseOrientation: {InitPoseOrientation.ToString("f3")}, \nInitPoseTranslation: {InitPoseTranslation.ToString("f3")}, \nAutoInit: {AutoInit}";
        }

        /// <summary>
        /// Each trackable gets its own options instance, so changes are not shared.
        /// </summary>
        public ScopeModelTrackableAdvancedOptions AdvancedOptions { get; set; } = new ScopeModelTrackableAdvancedOptions();
    }

    public class ScopeModelTrackableAdvancedOptions {
        public float LaplaceThreshold { get; set; } = 10;
        public float NormalThreshold { get; set; } = 500;

        public float MinInlierRatioInit { get; set; } = 0.45f;

        public float MinInlierRatioTracking { get; set; } = 0.3f;

        public float LineGradientThreshold { get; set; } = 30f;

        /// <summary>
        /// These are relative lengths: 33/800 ≈ 0.041 for init and 25/800 ≈ 0.031 for tracking.
        /// </summary>
        public float LineSearchLengthInitRelative { get; set; } = 33f / 800f;

        public float LineSearchLengthTrackingRelative { get; set; } = 25f / 800f;

        public float KeyFrameDistance { get; set; } = 100f;
    }

}
