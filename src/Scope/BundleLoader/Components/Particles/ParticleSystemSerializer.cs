/*
 * Restores a ParticleSystem from JSON. Each section present among main, emission, shape, renderer
 * and rotationOverLifetime is sent to its own module serializer, one after another. Each call gets
 * a module struct taken from the component, and the renderer is fetched from the same GameObject.
 */
using Newtonsoft.Json.Linq;
using Scope.BundleLoader.Components.Particles.Modules;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components.Particles {
  public class ParticleSystemSerializer : BaseSerializer<ParticleSystem> {

    public ParticleSystemSerializer(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer) : base(deserializer) {
    }
    public override async Task DeserializeAsync(ParticleSystem component, JObject json) {
      var renderer = component.GetComponent<ParticleSystemRenderer>();
      var mainToken = json["main"];
      var emissionToken = json["emission"];
      var shapeToken = json["shape"];
      var rendererToken = json["renderer"];
      var rotationOverLifetimeToken = json["rotationOverLifetime"];

      // Every section is optional, and a missing key leaves that module as it was. The sections
      // are awaited in turn, so main is applied before emission, shape, renderer and rotation.
      if (mainToken != null) {
        await MainModuleSerializer.Deserialize(deserializer, component.main, mainToken.Value<JObject>());
      }
      if (emissionToken != null) {
        await EmissionModuleSerializer.Deserialize(deserializer, component.emission, emissionToken.Value<JObject>());
      }
      if (shapeToken != null) {
        await ShapeModuleSerializer.Deserialize(component.shape, shapeToken.Value<JObject>());
      }

      if (rendererToken != null) {
        await ParticleSystemRendererSerializer.Deserialize(deserializer, renderer, rendererToken.Value<JObject>());
      }

      if(rotationOverLifetimeToken != null) {
        await RotationOverLifetimeModuleSerializer.Deserialize(deserializer, component.rotationOverLifetime, rotationOverLifetimeToken.Value<JObject>());
      }
    }
  }
}
