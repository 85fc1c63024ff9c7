/*
 * Deserializes a UI Image through the shared SpriteContainerSerializer path. The listed fields,
 * such as fill settings, color and material, are copied first, and the sprite serializer then
 * restores the sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader.Components {
  public class ImageSerializer : SpriteContainerSerializer<Image> {
    private static readonly string[] serializeFields = new[]{
      "raycastTarget",
      "color",
      "preserveAspect",
      "type",
      "fillCenter",
      "fillMethod",
      "fillOrigin",
      "fillAmount",
      "fillClockwise",
      "material"
    };
    public ImageSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, ISpriteComponentSerializer spriteSerializer)
      :base(deserializer, unitySceneSerializer, spriteSerializer, serializeFields)
    {}
  }
}
