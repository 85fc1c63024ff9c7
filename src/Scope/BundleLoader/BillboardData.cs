/*
 * Holds billboard settings read from a node's JSON extras, each mapped by its JsonProperty key.
 * Keys missing from the JSON keep the defaults set here: all locks and forced center rotation off,
 * no target, zero offset rotation, and rotation animations overridden.
 */
using Newtonsoft.Json;

namespace Scope.BundleLoader
{
    public class BillboardData : IBillboardData
    {
        public const string LOCK_X_KEY = "lockX";
        public const string LOCK_Y_KEY = "lockY";
        public const string LOCK_Z_KEY = "lockZ";
        public const string OFFSET_ROTATION_KEY = "offsetRotation";
        public const string FORCE_ROTATE_ABOUT_CENTER_KEY = "forceRotateAboutCenter";
        public const string TARGET_KEY = "target";

        public const string OVERRIDE_ROTATION_ANIMATIONS_KEY = "overrideRotationAnimations";
        
        /// <summary>
        /// Has no JsonProperty key; BillboardDeserializer sets it from the node position after
        /// reading.
        /// </summary>
        public int NodeIndex { get; set; }

        [JsonProperty(LOCK_X_KEY)] public bool LockX { get; set; } = false;

        [JsonProperty(LOCK_Y_KEY)] public bool LockY { get; set; } = false;

        [JsonProperty(LOCK_Z_KEY)] public bool LockZ { get; set; } = false;
        
        [JsonProperty(FORCE_ROTATE_ABOUT_CENTER_KEY)] public bool ForceRotateAboutCenter { get; set; } = false;

        [JsonProperty(TARGET_KEY)] public int? Target { get; set; } = null;
        
        [JsonProperty(OFFSET_ROTATION_KEY)] public SerializableVector3 OffsetRotation { get; set; } = SerializableVector3.Zero;
            
        [JsonProperty(OVERRIDE_ROTATION_ANIMATIONS_KEY)] public bool OverrideRotationAnimations { get; set; } = true;
    }
}
