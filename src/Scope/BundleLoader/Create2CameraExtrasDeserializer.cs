/*
 * Converts a camera's JSON extras token into Create2CameraExtras with Newtonsoft's ToObject and
 * returns it as the interface.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public class Create2CameraExtrasDeserializer : ICreate2CameraExtrasDeserializer
	{
		public ICreate2CameraExtras Deserialize(JToken extraBody)
		{
			return extraBody.ToObject<Create2CameraExtras>();
		}
	}
}
