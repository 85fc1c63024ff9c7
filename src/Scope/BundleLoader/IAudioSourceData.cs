/*
 * Per-node audio source settings read from a JSON extras body; the deserializer takes the node
 * index alongside the token, matching the NodeIndex property.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public interface IAudioSourceData
    {
        int NodeIndex { get; }
        AssetId Clip { get; }
        float Volume { get; }
        bool Loop { get; }
        bool Is3D { get; }
        float Range { get; }
    }

    public interface IAudioSourceDeserializer
    {
        IAudioSourceData Deserialize(JToken extraBody, int nodeIndex);
    }
}
