/*
 * Describes one AR tracker as read from bundle JSON: its identity, type, pose, display mode and
 * image or model settings, plus a nested set of tunable model tracking thresholds. Newtonsoft
 * fills the properties by their JsonProperty names, and the public key constants repeat those
 * names so other code can address the raw JSON fields. Index is not part of the JSON; the
 * deserializer assigns it afterwards from the tracker's array position.
 */
using Newtonsoft.Json;
using Scope.BundleLoader;
using System;
using System.Runtime.Serialization;

namespace Scope.BundleLoader
{
    /// <summary>
    /// With opt-in serialization, only properties that carry JsonProperty are read or written,
    /// which is why Index is never touched by JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class ARTracker : IARTrackerData
    {
        /// <summary>
        /// Each constant equals the JsonProperty name of the matching property below, so the two
        /// have to be changed together.
        /// </summary>
        public const string NAME_KEY = "name";
        public const string ID_KEY = "id";
        public const string TYPE_KEY = "type";
        
        public const string TRANSLATION_KEY = "translation";
        public const string ROTATION_KEY = "rotation";

        public const string SEQUENCE_KEY = "sequence";
        public const string IS_DEFAULT_KEY = "isDefaultTracker";
        public const string MODALITY_KEY = "displayMode";
        
        public const string IMAGE_KEY = "image";
        public const string SIZE_KEY = "size";
        
        public const string MODEL_KEY = "model";
        public const string INITPOSE_ORIENTATION_KEY = "initPoseOrientation";
        public const string INITPOSE_TRANSLATION_KEY = "initPoseTranslation";
        public const string AUTOINIT_KEY = "autoInit";
        public const string ADVANCED_OPTIONS_KEY = "advancedOptions";
        public const string MODEL_SCALE_KEY = "scale";
        public const string GHOST_GUIDE_NODE_INDEX_KEY = "ghostGuideNodeIndex";
        public const string INIT_POSE_CAMERA_ID = "initPoseCamera";
        
        /// <summary>
        /// The StringEnumConverter on Type reads and writes these members by their EnumMember
        /// values, so the JSON holds "image-target", "slam" or "model" rather than the C# names or
        /// numbers.
        /// </summary>
        public enum ARTrackerType
        {
            [EnumMember(Value = "image-target")]
            ImageTarget,
            
            [EnumMember(Value = "slam")]
            Slam,
            
            [EnumMember(Value = "model")]
            Model
        }
        
        
        /// <summary>
        /// A fresh Guid is assigned at construction and replaced only when the JSON carries an id,
        /// so a tracker without one still gets a distinct identity.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; } = Guid.NewGuid();

        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("type")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ARTrackerType Type { get; set; }
        
        [JsonProperty("translation")]
        public SerializableVector3 Translation { get; set; }
        
        [JsonProperty("rotation")]
        public SerializableQuaternion Rotation { get; set; }
        
        [JsonProperty("sequence")]
        public string Sequence { get; set; }
        
        /// <summary>
        /// Zero-based position of this tracker in the source array, set by ARTrackerDeserializer
        /// rather than deserialized.
        /// </summary>
        public int Index { get; set; }
        
        [JsonProperty("isDefaultTracker")]
        public bool IsDefault { get; set; } = false;
        
        [JsonProperty("displayMode")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SerializableModality SerializableModality { get; set; }
        
        [JsonProperty("size")]
        public float Size { get; set; }
        
        [JsonProperty("image")]
        public AssetId ImageAssetId { get; set; }
        
        [JsonProperty("initPoseCamera")]
        public CameraId InitPoseCameraId { get; set; }
        
        [JsonProperty("model")]
        public AssetId ModelAssetId { get; set; }
        
        [JsonProperty("initPoseOrientation")]
        public SerializableQuaternion InitPoseOrientation { get; set; }
        
        [JsonProperty("initPoseTranslation")]
        public SerializableVector3 InitPoseTranslation { get; set; }
        
        [JsonProperty("autoInit")]
        public bool AutoInit { get; set; }
        
        [JsonProperty("scale")]
        public float ModelScale { get; set; }
        
        /// <summary>
        /// Nullable so that a missing ghostGuideNodeIndex stays null and can be told apart from
        /// node index 0.
        /// </summary>
        [JsonProperty("ghostGuideNodeIndex")]
        public int? GhostGuideNodeIndex { get; set; }
        
        /// <summary>
        /// Stays null when the JSON has no advancedOptions object.
        /// </summary>
        [JsonProperty("advancedOptions")]
        public ModelTrackerAdvancedOptions AdvancedOptions { get; set; }
    }
    
    /// <summary>
    /// This class has no opt-in attribute, so Newtonsoft's default member handling applies and
    /// every public property is read; the JsonProperty attributes only set the camelCase JSON names
    /// that the constants mirror.
    /// </summary>
    public class ModelTrackerAdvancedOptions
    {
        public const string LAPLACE_THRESHOLD_KEY = "laplaceThreshold";
        public const string NORMAL_THRESHOLD_KEY = "normalThreshold";
        public const string MIN_INLIER_RATIO_INIT_KEY = "minInlierRatioInit";
        public const string MIN_INLIER_RATIO_TRACKING_KEY = "minInlierRatioTracking";
        public const string LINE_GRADIENT_THRESHOLD_KEY = "lineGradientThreshold";
        public const string LINE_SEARCH_LENGTH_INIT_RELATIVE_KEY = "lineSearchLengthInitRelative";
        public const string LINE_SEARCH_LENGTH_TRACKING_RELATIVE_KEY = "lineSearchLengthTrackingRelative";
        public const string KEY_FRAME_DISTANCE_KEY = "keyFrameDistance";
        
        /// <summary>
        /// A threshold missing from the JSON leaves its float at 0 rather than at any tracking
        /// default.
        /// </summary>
        [JsonProperty("laplaceThreshold")]
        public float LaplaceThreshold { get; set; }
        
        [JsonProperty("normalThreshold")]
        public float NormalThreshold{ get; set; }
        
        [JsonProperty("minInlierRatioInit")]
        public float MinInlierRatioInit{ get; set; }
        
        [JsonProperty("minInlierRatioTracking")]
        public float MinInlierRatioTracking{ get; set; }
        
        [JsonProperty("lineGradientThreshold")]
        public float LineGradientThreshold{ get; set; }
        
        [JsonProperty("lineSearchLengthInitRelative")]
        public float LineSearchLengthInitRelative{ get; set; }
        
        [JsonProperty("lineSearchLengthTrackingRelative")]
        public float LineSearchLengthTrackingRelative{ get; set; }
        
        [JsonProperty("keyFrameDistance")]
        public float KeyFrameDistance{ get; set; }
    }
}
