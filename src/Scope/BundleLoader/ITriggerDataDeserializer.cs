using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	/// <summary>
	/// The nodeIndex is passed in separately from the token. It supplies the NodeIndex of each
	/// returned trigger.
	/// </summary>
	public interface ITriggerDataDeserializer
	{
		/// <summary>
		/// Deserializes the collection of trigger data that was saved in json.
		/// </summary>
		/// <param name="extraBody">The json token to deserialize from.</param>
		/// <param name="nodeIndex">The node index of the object to build the trigger data for.</param>
		/// <returns></returns>
		IEnumerable<ITriggerData> Deserialize(JToken extraBody, int nodeIndex);
	}
}
