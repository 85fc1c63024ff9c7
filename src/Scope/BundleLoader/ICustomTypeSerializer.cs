using Newtonsoft.Json.Linq;

// Reference GLTF
using static UnityGLTF.GLTFSceneImporter;

using System;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Used for serializing and deserializing custom types to and from GLTF extensions
    /// </summary>
    public interface ICustomTypeSerializer
    {
        /// <summary>
        /// The type being serialized
        /// </summary>
        public Type SerializeType { get; }

        /// <summary>
        /// Deserializes the raw data into the serialized type
        /// </summary>
        /// <param name="importer">The GLTF scene importer.</param>
        public Task<object> DeserializeAsync(JToken serialized, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer);
    }
}
