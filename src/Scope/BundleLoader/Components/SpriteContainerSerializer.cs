/*
 * Base class for serializers of components that hold a sprite. The listed fields and properties
 * are restored first through SimpleSerializer. The sprite serializer is then given the same
 * component and JSON to restore the sprite.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components {
  public class SpriteContainerSerializer<T> : SimpleSerializer<T> where T : Component {
    private readonly ISpriteComponentSerializer spriteSerializer;
    public SpriteContainerSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, ISpriteComponentSerializer spriteSerializer, params string[] serializeFields)
      : base(deserializer, unitySceneSerializer, serializeFields) {
      this.spriteSerializer = spriteSerializer ?? throw new ArgumentNullException(nameof(spriteSerializer));
    }

    public override async Task DeserializeAsync(T component, JObject json) {
      await base.DeserializeAsync(component, json);
      await spriteSerializer.DeserializeAsync(component, json);
    }
  }
}
