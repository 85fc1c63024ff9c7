/*
 * Rebuilds a Unity AnimationCurve from JSON. The wrap modes come from integer fields, and each
 * entry of the keys array becomes one keyframe. The task is already finished when returned, so
 * callers such as the particle curve reader can await it at no cost.
 */
using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class AnimationCurveSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(AnimationCurve);

        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            // Both a C# null and an explicit JSON null give a null curve rather than an empty one.
            if (serialized == null || serialized.Type == JTokenType.Null)
            {
                return Task.FromResult<object>(null);
            }
            
            var curve = new AnimationCurve();
            // The integers are cast straight to the enum, so a value outside WrapMode is stored as
            // is.
            curve.preWrapMode = (WrapMode)serialized["preWrapMode"].Value<int>();
            curve.postWrapMode = (WrapMode)serialized["postWrapMode"].Value<int>();

            foreach (var key in serialized["keys"])
            {
                // Only time, value and the two tangents are read, and every key is unweighted.
                curve.AddKey(new Keyframe()
                {
                    time = key["time"].Value<float>(),
                    value = key["value"].Value<float>(),
                    inTangent = key["inTangent"].Value<float>(),
                    outTangent = key["outTangent"].Value<float>(),
                    weightedMode = WeightedMode.None
                }
                );
            }
            return Task.FromResult<object>(curve);
        }
    }
    
}
