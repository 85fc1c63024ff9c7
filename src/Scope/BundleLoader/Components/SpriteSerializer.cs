using GLTF.Schema;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components {
  /// <summary>
  /// Rebuilds a Sprite from JSON whose texture is referenced by glTF texture index and whose pivot
  /// is stored in pixels.
  /// </summary>
  public class SpriteSerializer : ISpriteSerializer {

    private readonly IGLTFSceneImportContext importer;
    private readonly IWorkLinkDeserializer deserializer;

    public SpriteSerializer(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer) {
      this.importer = importer ?? throw new ArgumentNullException(nameof(importer));
      this.deserializer = deserializer ?? throw new ArgumentNullException(nameof(deserializer));
    }

    public async Task<Sprite> DeserializeSprite(JToken json) {
      Texture2D texture = (Texture2D)await importer.GetTextureForIndexAsync(json["texture"].Value<int>());

      Rect rect = (await deserializer.DeserializeJTokenToObject<Rect>(json["rect"])).Floored();

      float width = rect.width;
      float height = rect.height;
      Vector2 pivot = await deserializer.DeserializeJTokenToObject<Vector2>(json["pivot"]);
      // Sprite.Create expects a pivot in 0..1 of the sprite rect, so the stored pixel pivot is divided
      // by the rect size.
      Vector2 noramlizedPivot = NormalizePivot(pivot, width, height);

      int pixelsPerUnit = json["pixelsPerUnit"].Value<int>();
      // The extrude value is read as int and cast, so a negative stored value wraps to a very
      // large uint.
      uint extrude = (uint)json["extrude"].Value<int>();
      SpriteMeshType spriteMeshType = (SpriteMeshType)json["meshType"].Value<int>();
      Vector4 border = await deserializer.DeserializeJTokenToObject<Vector4>(json["border"]);
      return Sprite.Create(texture, rect, noramlizedPivot, pixelsPerUnit, extrude, spriteMeshType, border);
    }

    /// <summary>
    /// A 512x256 rect with pixel pivot (256, 64) gives (0.5, 0.25). A zero width or height
    /// yields infinity or NaN.
    /// </summary>
    private static Vector2 NormalizePivot(Vector2 pivot, float width, float height) {
      float x = pivot.x / width;
      float y = pivot.y / height;
      return new Vector2(x, y);
    }

  }
}
