/*
 * Copies the enabled flag and the rate-over-time curve from JSON into a particle system's emission
 * module. Unity module setters write through to the owning system, so the by-value struct still
 * changes the component.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components.Particles {
  public static class EmissionModuleSerializer {
    public static async Task Deserialize(IWorkLinkDeserializer deserializer, ParticleSystem.EmissionModule emission, JObject json) {
      emission.enabled = json["enabled"].Value<bool>();
      ParticleSystem.MinMaxCurve rateOverTime = await deserializer.DeserializeJTokenToObject<ParticleSystem.MinMaxCurve>(json["rateOverTime"]);
      emission.rateOverTime = rateOverTime;
    }
  }
}
