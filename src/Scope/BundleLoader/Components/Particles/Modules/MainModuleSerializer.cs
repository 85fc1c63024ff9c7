/*
 * Fills a particle system's main module from JSON. The four start curves and flipRotation go
 * through the shared deserializer, and maxParticles is read directly as an int. No key is checked
 * for presence first.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Scope.BundleLoader.Components.Particles.Modules {
  public static class MainModuleSerializer {
    public static async Task Deserialize(IWorkLinkDeserializer deserializer, UnityEngine.ParticleSystem.MainModule main, JObject json) {
      main.startLifetime = await deserializer.DeserializeJTokenToObject<UnityEngine.ParticleSystem.MinMaxCurve>(json["startLifetime"]);
      main.startSpeed = await deserializer.DeserializeJTokenToObject<UnityEngine.ParticleSystem.MinMaxCurve>(json["startSpeed"]);
      main.startSize = await deserializer.DeserializeJTokenToObject<UnityEngine.ParticleSystem.MinMaxCurve>(json["startSize"]);
      main.startRotation = await deserializer.DeserializeJTokenToObject<UnityEngine.ParticleSystem.MinMaxCurve>(json["startRotation"]);
      // The JSON key differs from the property name: flipRotation is read from
      // "randomizedRotationDirection" as a float.
      main.flipRotation = await deserializer.DeserializeJTokenToObject<float>(json["randomizedRotationDirection"]);
      main.maxParticles = json["maxParticles"].Value<int>();
    }
  }
}
