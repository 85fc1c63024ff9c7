/*
 * Sets every listed field of the rotation-over-lifetime module from JSON through the shared
 * deserializer, in this order: the enabled and separateAxes flags, the per-axis curves, then the
 * per-axis multipliers.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components.Particles {
  public static class RotationOverLifetimeModuleSerializer {
    public static async Task Deserialize(IWorkLinkDeserializer deserializer, ParticleSystem.RotationOverLifetimeModule rotationOverLifetime,JObject json) {
      rotationOverLifetime.enabled = await deserializer.DeserializeJTokenToObject<bool>(json["enabled"]);
      rotationOverLifetime.separateAxes = await deserializer.DeserializeJTokenToObject<bool>(json["separateAxes"]);
      rotationOverLifetime.x = await deserializer.DeserializeJTokenToObject<ParticleSystem.MinMaxCurve>(json["x"]);
      rotationOverLifetime.y = await deserializer.DeserializeJTokenToObject<ParticleSystem.MinMaxCurve>(json["y"]);
      rotationOverLifetime.z = await deserializer.DeserializeJTokenToObject<ParticleSystem.MinMaxCurve>(json["z"]);
      // Each multiplier is the multiplier of its axis curve. Writing the multipliers after the
      // curves means these values replace whatever multiplier the deserialized curves carried.
      rotationOverLifetime.xMultiplier = await deserializer.DeserializeJTokenToObject<float>(json["xMultiplier"]);
      rotationOverLifetime.yMultiplier = await deserializer.DeserializeJTokenToObject<float>(json["yMultiplier"]);
      rotationOverLifetime.zMultiplier = await deserializer.DeserializeJTokenToObject<float>(json["zMultiplier"]);
    }
  }
}
