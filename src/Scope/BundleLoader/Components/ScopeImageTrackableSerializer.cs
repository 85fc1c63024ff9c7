/*
 * Specializes the trackable serializer for image targets by naming the properties to copy,
 * including Height and Texture. A new array is built on each access.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components {
  public class ScopeImageTrackableSerializer : ScopeTrackableSerializer<ScopeImageTrackable> {
    public ScopeImageTrackableSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) : base(deserializer, unitySceneSerializer) {
    }
    protected override string[] PropertiesToSerialize => new string[] { "Height", "Mode", "Texture", "ExtendedTracking", "Name", "PrimaryAlignmentTarget" };
  }
}
