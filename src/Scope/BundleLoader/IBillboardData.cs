/*
 * Billboard settings for one node, with per-axis rotation locks, a rotation offset and an optional
 * target, read from the node's extras JSON together with its index.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public interface IBillboardData
	{
		public int NodeIndex { get; }
		public bool LockX { get; }
		public bool LockY { get; }
		public bool LockZ { get; }
		public SerializableVector3 OffsetRotation { get; }
        public bool ForceRotateAboutCenter { get; }
        /// <summary>
        /// Nullable, so a billboard may have no target value.
        /// </summary>
        public int? Target { get; }
        public bool OverrideRotationAnimations { get; }
    }

    public interface IBillboardDeserializer
	{
		IBillboardData Deserialize(JToken extraBody, int nodeIndex);
	}
}
