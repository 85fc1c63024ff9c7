using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Rebuilds a ParticleSystem.MinMaxCurve by reading its scalar fields and passing its three
    /// curve tokens to a local AnimationCurveSerializer. Each curve task is awaited in order, and
    /// those tasks are already complete.
    /// </summary>
    public class ParticleMinMaxCurveSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(ParticleSystem.MinMaxCurve);

        public async Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            AnimationCurveSerializer animCurveSerializer = new AnimationCurveSerializer();

            ParticleSystem.MinMaxCurve minMaxCurve = new ParticleSystem.MinMaxCurve();
            minMaxCurve.constant = serialized["constant"].Value<float>();
            minMaxCurve.constantMax = serialized["constantMax"].Value<float>();
            minMaxCurve.constantMin = serialized["constantMin"].Value<float>();
            // A null or JSON-null curve token yields a null object. The cast below then stores a
            // null curve instead of failing.
            var curve = await animCurveSerializer.DeserializeAsync(serialized["curve"], importer, deserializer);
            minMaxCurve.curve = (AnimationCurve)curve;
            var curveMax = await animCurveSerializer.DeserializeAsync(serialized["curveMax"], importer, deserializer);
            minMaxCurve.curveMax = (AnimationCurve)curveMax;
            var curveMin = await animCurveSerializer.DeserializeAsync(serialized["curveMin"], importer, deserializer);
            minMaxCurve.curveMin = (AnimationCurve)curveMin;
            minMaxCurve.curveMultiplier = serialized["curveMultiplier"].Value<float>();
            // The mode is cast from an integer without checking. It decides which of the stored
            // constants and curves the particle system uses, so every field is filled whatever the
            // mode.
            minMaxCurve.mode = (ParticleSystemCurveMode)serialized["mode"].Value<int>();

            return minMaxCurve;
        }
    }
}
