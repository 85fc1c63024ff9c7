/*
 * Parses a node's audio source JSON into AudioSourceData and stamps it with the index of the node
 * it was found on.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public class AudioSourceDeserializer : IAudioSourceDeserializer
    {
        public IAudioSourceData Deserialize(JToken extraBody, int nodeIndex)
        {
            var data = extraBody.ToObject<AudioSourceData>();
            data.NodeIndex = nodeIndex;
            return data;
        }
    }
}
