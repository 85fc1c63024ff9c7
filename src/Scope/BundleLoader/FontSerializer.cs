/*
 * Resolves a Font by the name stored in JSON through the shared lookup table, rather than
 * rebuilding the font asset from data.
 */
using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
    public class FontSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(Font);

        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            if (serialized == null)
            {
                return Task.FromResult<object>(null);
            }

            // Only the name field is read, so the result is whatever the lookup table returns for
            // that name.
            Font font = FontLookupTable.GetFontByName(serialized["name"].Value<string>());

            return Task.FromResult<object>(font);
        }
    }
}
