/*
 * Restores a UI Scrollbar. Navigation is rebuilt from its own JSON token through
 * NavigationSerializer. The base class then copies the listed properties, among them value, size,
 * steps, handle and colors.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader.Components.Canvas {
  internal class ScrollbarSerializer : SimpleSerializer<Scrollbar> {
    private static readonly string[] SERIALIZE_PROPS = new []{
      "transition",
      "direction",
      "value",
      "size",
      "numberOfSteps",
      "colors",
      "targetGraphic",
      "handleRect",
    };

    private readonly IGLTFSceneImportContext importer;

    public ScrollbarSerializer(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS) {
      this.importer = importer ?? throw new ArgumentNullException(nameof(importer));
    }

    public override async Task DeserializeAsync(Scrollbar component, Newtonsoft.Json.Linq.JObject json) {
      // Navigation is not in SERIALIZE_PROPS, so it is set here before the generic property pass
      // runs.
      component.navigation = NavigationSerializer.Deserialize(importer, json["navigation"]);
      await base.DeserializeAsync(component, json);
    }
  }
}
