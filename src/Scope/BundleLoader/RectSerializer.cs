using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Rebuilds a Rect from four float fields in JSON, with x and y as the position and width and
    /// height as the size.
    /// </summary>
    public class RectSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(Rect);

        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            // Rect does not normalise its input, so a negative width or height is kept as given.
            return Task.FromResult<object>(new Rect(
                x: serialized["x"].Value<float>(),
                y: serialized["y"].Value<float>(),
                width: serialized["width"].Value<float>(),
                height: serialized["height"].Value<float>()));
        }
    }
}
