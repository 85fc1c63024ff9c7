using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Rebuilds a RectOffset from four integer fields in JSON. Each call returns a new instance,
    /// because RectOffset is a class and results must not be shared.
    /// </summary>
    public class RectOffsetSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(RectOffset);

        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            // Named arguments tie each JSON field to the matching constructor parameter, whatever
            // the parameter order.
            return Task.FromResult<object>(new RectOffset(
                left: serialized["left"].Value<int>(),
                right: serialized["right"].Value<int>(),
                top: serialized["top"].Value<int>(),
                bottom: serialized["bottom"].Value<int>()));
        }
    }
}
