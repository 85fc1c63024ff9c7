/*
 * Reads billboard settings from a node's extras JSON and stamps them with that node's index.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public class BillboardDeserializer : IBillboardDeserializer
    {
        public IBillboardData Deserialize(JToken extraBody, int nodeIndex)
        {
            var data = extraBody.ToObject<BillboardData>();
            data.NodeIndex = nodeIndex;
            return data;
        }
    }
}
