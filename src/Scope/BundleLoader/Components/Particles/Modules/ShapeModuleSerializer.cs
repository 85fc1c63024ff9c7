/*
 * Sets enabled, angle and radius on a particle system's shape module synchronously. It returns a
 * completed task so callers can await it like the other module serializers.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components.Particles.Modules {
  public static class ShapeModuleSerializer {
    public static Task Deserialize(UnityEngine.ParticleSystem.ShapeModule shape, JObject json) {
      shape.enabled = json["enabled"].Value<bool>();
      shape.angle = json["angle"].Value<float>();
      shape.radius = json["radius"].Value<float>();
      return Task.CompletedTask;
    }
  }
}
