/*
 * Deserializes a SpriteRenderer through the shared sprite container path. Color, flips, material,
 * draw mode, sorting and enabled state are copied first, and the sprite serializer then restores
 * the sprite.
 */
using UnityEngine;
using GLTF.Schema;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader.Components {
  public class SpriteRendererSerializer : SpriteContainerSerializer<SpriteRenderer> {
    private static readonly string[] serializeFields = new []{
      "color",
      "flipX",
      "flipY",
      "sharedMaterial",
      "drawMode",
      "sortingLayerName",
      "sortingOrder",
      "enabled"
    };
    public SpriteRendererSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, ISpriteComponentSerializer spriteSerializer)
      :base(deserializer, unitySceneSerializer, spriteSerializer, serializeFields)
    {}
  }
}
