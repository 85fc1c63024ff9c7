/*
 * Applies renderer settings from JSON to a ParticleSystemRenderer. The material goes through the
 * deserializer, and the render and motion-vector modes are cast from integers. The mesh is chosen
 * by name from a table of Unity's built-in primitive meshes. That table is static, built on first
 * use and shared by all later calls.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components.Particles {
  public static class ParticleSystemRendererSerializer {
    /// <summary>
    /// Stays null until the first mesh lookup. It then maps lowercase primitive names to their
    /// shared meshes.
    /// </summary>
    private static Dictionary<string, Mesh> PRIMITIVE_MESH_LOOKUP;

    public static async Task Deserialize(IWorkLinkDeserializer deserializer, ParticleSystemRenderer renderer, JObject json) {
      renderer.sharedMaterial = await deserializer.DeserializeJTokenToObject<Material>(json["material"]);
      renderer.renderMode = (ParticleSystemRenderMode)json["renderMode"].Value<int>();
      renderer.mesh = DeserializeMesh(json["mesh"]);
      renderer.motionVectorGenerationMode = (MotionVectorGenerationMode)json["motionVectorGenerationMode"].Value<int>();
    }

    private static Mesh DeserializeMesh(JToken serialized) {
      EnsurePrimitiveMeshLookupExists();
      var name = serialized.Value<string>();
      // A name missing from the table gives null. "unsupported" is a key in the table, but it also
      // maps to null.
      if (!PRIMITIVE_MESH_LOOKUP.ContainsKey(name)) {
        return null;
      }
      return PRIMITIVE_MESH_LOOKUP[name];
    }

    private static void EnsurePrimitiveMeshLookupExists() {
      if (PRIMITIVE_MESH_LOOKUP != null) {
        return;
      }
      var primitiveMeshes = new Dictionary<string, Mesh>();
      primitiveMeshes.Add("capsule", GetPrimitiveMesh(PrimitiveType.Capsule));
      primitiveMeshes.Add("cube", GetPrimitiveMesh(PrimitiveType.Cube));
      primitiveMeshes.Add("cylinder", GetPrimitiveMesh(PrimitiveType.Cylinder));
      primitiveMeshes.Add("plane", GetPrimitiveMesh(PrimitiveType.Plane));
      primitiveMeshes.Add("quad", GetPrimitiveMesh(PrimitiveType.Quad));
      primitiveMeshes.Add("sphere", GetPrimitiveMesh(PrimitiveType.Sphere));
      primitiveMeshes.Add("unsupported", null);
      PRIMITIVE_MESH_LOOKUP = primitiveMeshes;
    }

    private static Mesh GetPrimitiveMesh(PrimitiveType primitive) {
      // A temporary primitive object is created only to reach its built-in mesh. The object is
      // destroyed immediately, and only its sharedMesh is kept.
      var go = GameObject.CreatePrimitive(primitive);
      Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
      GameObject.DestroyImmediate(go);
      return mesh;
    }
  }
}
