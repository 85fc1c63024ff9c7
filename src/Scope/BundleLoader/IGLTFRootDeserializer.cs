using GLTF.Schema;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Loads, decodes, and parses a GLB
	/// </summary>
	public interface IGLTFRootDeserializer
	{
		/// <summary>
		/// Load and decode a GLB from a FilePath to a dictionary
		/// </summary>
		/// <param name="filePath">The GLB's file path</param>
		/// <returns>Dictionary of the GLB and assoicated meta data</returns>
		GLTFRoot Deserialize(string filePath);
	}
}
