using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityGLTF;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Describes one scene trackable read from a bundle. One deserialized tracker entry can yield
    /// several of these, one per image or target.
    /// </summary>
    public interface IARTrackerData
    {
        public string Name { get; }
        public Guid Id { get; }
        public ARTracker.ARTrackerType Type { get; }
        public SerializableVector3 Translation { get; }
        public SerializableQuaternion Rotation { get; }
        /// <summary>
        /// Sequence and Index place this tracker within a sequence of the bundle.
        /// </summary>
        public string Sequence { get; }
        public int Index { get; }
        /// <summary>
        /// When true, the tracker has no full modality, so SerializableModality, ImageAssetId and
        /// ModelAssetId may carry nothing useful.
        /// </summary>
        public bool IsDefault { get; }

        /// <summary>
        /// Non-default modality (i.e. full Image/Model/et)
        /// </summary>
        public SerializableModality SerializableModality { get; }

        /// <summary>
        /// An asset ID for an image asset, if the trackable has an image modality
        /// </summary>
        public AssetId ImageAssetId { get; }
        /// <summary>
        /// Size of the image, or of the model/glyph reference
        /// </summary>
        public float Size { get; }

        /// <summary>
        /// This is the camera collection asset id of the camerabook this image modality depends on (CameraId would also work, but we don't have access in the loader)
        /// Auto init options can suggest what camera to wait for, so we can override it here/on execution
        /// </summary>
        public CameraId InitPoseCameraId { get; }
        /// <summary>
        /// Same as CameraId: pulled off of the extensions for version
        /// </summary>
        public AssetId ModelAssetId { get; }
        /// <summary>
        /// This (InitPose_) relates to the old autoInit option which allowed users to self select a specific
        /// camera to init against. We need to maintain backwards compatability with new bundles while hiding that option.
        /// </summary>
        public SerializableQuaternion InitPoseOrientation { get; }
        /// <summary>
        /// Paired with InitPoseOrientation. Both are kept only so older bundles that picked a
        /// camera to initialize against still load.
        /// </summary>
        public SerializableVector3 InitPoseTranslation { get; }
        public bool AutoInit { get; }
        public float ModelScale { get; }
        /// <summary>
        /// This is settable so the loader can assign the ghost guide node after the scene nodes are
        /// known. Null means there is no ghost guide.
        /// </summary>
        public int? GhostGuideNodeIndex { get; set; }
        public ModelTrackerAdvancedOptions AdvancedOptions { get; }
    }

    /// <summary>
    /// Returns an enumerable because one tracker entry can expand into many trackables.
    /// </summary>
    public interface IARTrackerDeserializer
    {
        /// <summary>
        /// Deserialize tracker data found from a root.
        ///
        /// Note that one tracker data can represent multiple scene trackables called "TrackerImages", which is the value of the "images" array in a volume detector, or the value of the
        /// "targets" array in an image tracker. Therefore this returns an IEnumerable.
        /// </summary>
        public IEnumerable<IARTrackerData> Deserialize(JToken trackerDataExtra);
    }
}
