/*
 * Reads the extras for one material index from a JSON extras token.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public interface IMaterialExtrasDeserializer
	{
		public IMaterialExtras Deserialize(JToken extraBody, int materialIndex);
	}
}
