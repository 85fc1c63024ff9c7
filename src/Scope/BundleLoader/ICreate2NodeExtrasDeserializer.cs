using System.Collections.Generic;
using GLTF.Schema;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Keys are glTF node indices. Nodes without extras are not guaranteed to have an entry.
	/// </summary>
	public interface ICreate2NodeExtrasDeserializer
	{
		/// <summary>
		/// Deserialize all node extensions
		/// Return a Dictionary of nodeIds to the deserialized node data
		/// </summary>
		Dictionary<int, ICreate2NodeExtras> Deserialize(GLTFRoot root, int dataVersion);
	}
}
