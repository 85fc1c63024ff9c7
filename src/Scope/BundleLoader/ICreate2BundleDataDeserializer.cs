using System.Collections.Generic;
using GLTF.Schema;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Deserializes the Create 2 bundle data, which represents the data associated with a specific AR bundle.
    /// </summary>
    public interface ICreate2BundleDataDeserializer
    {
        /// <summary>
        /// Returns a collection of ILoadSteps that may be required for the regular bundle loader process
        /// </summary>
        IEnumerable<ILoadStep> GetLoadSteps();
        /// <summary>
        /// Resulting bundle that was available after deserialization
        /// </summary>
        ICreate2BundleData BundleData { get; }
        /// <summary>
        /// Version of data being read in.  Some files have varying structure depending on the bundle version.
        /// This allows supporting those structures.
        /// </summary>
        public int DataVersion { set; }
    }
}
