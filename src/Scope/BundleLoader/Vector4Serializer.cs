/*
 * Rebuilds a Vector4 from the x, y, z and w float fields of a JSON object.
 */
using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class Vector4Serializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(Vector4);

        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            var x = serialized["x"].Value<float>();
            var y = serialized["y"].Value<float>();
            var z = serialized["z"].Value<float>();
            var w = serialized["w"].Value<float>();
            // The components are passed in x, y, z, w order to match the Vector4 constructor.
            return Task.FromResult<object>(new Vector4(x, y, z, w));
        }
    }
}
