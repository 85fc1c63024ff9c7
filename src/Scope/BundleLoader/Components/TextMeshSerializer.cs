/*
 * Restores a TextMesh. The base class copies text, layout, style, color and font. The MeshRenderer
 * on the same object then gets its material: either an imported material by index, or the font's
 * own material when no index is given.
 */
using UnityEngine;
using GLTF.Schema;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Scope.BundleLoader.Components {
  public class TextMeshSerializer : SimpleSerializer<TextMesh> {

    private readonly IGLTFSceneImportContext importer;
    private static readonly string[] SERIALIZE_PROPS = new []{
      "text",
      "offsetZ",
      "characterSize",
      "lineSpacing",
      "anchor",
      "alignment",
      "tabSize",
      "fontSize",
      "fontStyle",
      "richText",
      "color",
      "font"
    };

    public TextMeshSerializer(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS) {
      this.importer = importer ?? throw new System.ArgumentNullException(nameof(importer));
    }

    public override async Task DeserializeAsync(TextMesh component, JObject json) {
      await base.DeserializeAsync(component, json);
      // This runs after the base pass, so component.font is already set when its material and
      // texture are read below.
      MeshRenderer renderer = component.GetComponent<MeshRenderer>();
      if (renderer != null) {
        JToken materialSerialized = json["MeshRenderer_Material"];
        if(materialSerialized != null) {
          int materialIndex = await deserializer.DeserializeJTokenToObject<int>(materialSerialized);
          renderer.sharedMaterial = await importer.GetMaterialForIndexAsync(materialIndex);
          // The imported material receives the font's atlas texture. The change is written to the
          // material object itself, not to a per-renderer copy.
          renderer.sharedMaterial.mainTexture = component.font.material.mainTexture;
        } else {
          renderer.sharedMaterial = component.font.material;
        }
      }
    }
  }
}
