/*
 * Maps a node's callout JSON to CalloutData, stamps the node index, and sets LayoutVersion to 2
 * when dataVersion is 3 or more and to 1 otherwise; for example, 2 gives 1 and 3 gives 2.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public class CalloutDataDeserializer : ICalloutDataDeserializer
	{
		public ICalloutData Deserialize(JToken extraBody, int nodeIndex, int dataVersion)
		{
			var calloutData = extraBody.ToObject<CalloutData>();
			calloutData.NodeIndex = nodeIndex;
			if(dataVersion >= 3)
			{
				calloutData.LayoutVersion = 2;
			}
			else if (dataVersion < 3)
			{
				calloutData.LayoutVersion = 1;
			}
			return calloutData;
		}
	}
}
