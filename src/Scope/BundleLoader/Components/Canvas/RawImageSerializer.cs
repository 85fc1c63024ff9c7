/*
 * Restores a RawImage. The base class first copies raycastTarget, color and uvRect. The texture
 * then comes either from an imported texture index or from a newly created RenderTexture. An
 * optional material index is resolved through the import context.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader.Components.Canvas {
  internal class RawImageSerializer : SimpleSerializer<RawImage> {
    private static readonly string[] SERIALIZE_PROPS = new []{
      "raycastTarget",
      "color",
      "uvRect",
    };

    private readonly IGLTFSceneImportContext importer;

    public RawImageSerializer(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer)
      : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS) {
      this.importer = importer ?? throw new ArgumentNullException(nameof(importer));
    }

    public override async Task DeserializeAsync(RawImage component, Newtonsoft.Json.Linq.JObject json) {
      await base.DeserializeAsync(component, json);
      // An index under "texture" takes precedence. "renderTexture" is read only when "texture" is
      // absent. With neither key, the texture is left unchanged.
      if(json["texture"] != null) {
        component.texture = await importer.GetTextureForIndexAsync(json["texture"].Value<int>());
      } else if(json["renderTexture"] != null) {
        // Each load creates a new RenderTexture from width, height, depth and the integer value of
        // RenderTextureFormat.
        component.texture = new RenderTexture(json["renderTexture"]["width"].Value<int>(), json["renderTexture"]["height"].Value<int>(), json["renderTexture"]["depth"].Value<int>(), (RenderTextureFormat)json["renderTexture"]["format"].Value<int>());
      }
      if(json["material"] != null) {
        (component as Graphic).material = await importer.GetMaterialForIndexAsync(await deserializer.DeserializeJTokenToObject<int>(json["material"]));
      }
    }
  }
}
