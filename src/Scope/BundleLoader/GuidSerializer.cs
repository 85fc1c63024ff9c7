/*
 * Rebuilds a Guid from a JSON array of byte values under the guidArray key.
 */
using GLTF;
using GLTF.Schema;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class GuidSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(Guid);

        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            JArray array = serialized["guidArray"].Value<JArray>();
            // The buffer takes the array's length, and the Guid(byte[]) constructor accepts only
            // exactly 16 bytes. Any other count throws there.
            byte[] guidBytes = new byte[array.Count];

            for (int i = 0; i < array.Count; i++)
            {
                guidBytes[i] = array[i].Value<byte>();
            }

            return Task.FromResult<object>(new Guid(guidBytes));
        }
    }
}
