/*
 * Specializes the trackable serializer for object targets. Its property list adds InitPose and
 * VLParameters and leaves out Height, and a new array is built on each access.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components {
  public class ScopeObjectTrackableSerializer : ScopeTrackableSerializer<ScopeObjectTrackable> {
    public ScopeObjectTrackableSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) : base(deserializer, unitySceneSerializer) {
    }
    protected override string[] PropertiesToSerialize => new string[] { "Mode", "Texture", "ExtendedTracking", "Name", "PrimaryAlignmentTarget", "InitPose", "VLParameters" };
  }
}
