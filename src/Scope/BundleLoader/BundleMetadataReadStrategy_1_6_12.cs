using Newtonsoft.Json;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Implementation of reading bundle metadata for Scope versions 1.6.12 and earlier.
	/// </summary>
	public class BundleMetadataReadStrategy_1_6_12
	{
		/// <summary>
		/// Deserializes the whole metadata JSON in one pass; members without a matching JSON key
		/// keep their defaults. Virtual so that later formats can override how the text is read.
		/// </summary>
		public virtual BundleMetaData Read(string data)
		{
			return JsonConvert.DeserializeObject<BundleMetaData>(data);
		}
	}
}
