/*
 * Shared deserialization for trackable components. Asset paths are copied straight from JSON, and
 * the subclass's property list is passed to the scene serializer for the remaining values. Any
 * MeshRenderer on the same GameObject is then switched off.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components {
  public abstract class ScopeTrackableSerializer<T> : BaseSerializer<T> where T : Component, IScopeTrackable {
    #region FIELDS
    private readonly IUnitySceneSerializer unitySceneSerializer;
    #endregion /FIELDS

    #region PROPERTIES
    #region PROTECTED
    protected abstract string[] PropertiesToSerialize { get; }
    #endregion /PROTECTED
    #endregion /PROPERTIES

    #region INITIALIZERS
    #region CONSTRUCTORS
    protected ScopeTrackableSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) : base(deserializer) {
      this.unitySceneSerializer = unitySceneSerializer ?? throw new ArgumentNullException(nameof(unitySceneSerializer));
    }
    #endregion /CONSTRUCTORS
    #endregion /INITIALIZERS

    #region FUNCTIONS
    #region PUBLIC
    public override async Task DeserializeAsync(T component, JObject json) {
      // AssetPaths is read with ToObject rather than the work-link deserializer. If the key is
      // missing, json["AssetPaths"] is null and this call throws.
      component.AssetPaths = json["AssetPaths"].ToObject<string[]>();
      await unitySceneSerializer.DeserializeComponentFieldsAndProps<T>(json, component, PropertiesToSerialize);
      // Only the renderer is disabled. The GameObject and the trackable component stay active.
      MeshRenderer mesh = component.GetComponent<MeshRenderer>();
      if (mesh != null) {
        mesh.enabled = false;
      }
    }
    #endregion /PUBLIC
    #endregion /FUNCTIONS
  }
}
