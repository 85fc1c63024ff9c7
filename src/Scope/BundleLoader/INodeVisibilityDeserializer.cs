/*
 * Reads a node's visibility settings from its extension JSON, tagged with its index.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public interface INodeVisibilityDeserializer
    {
        INodeVisibility Deserialize(JToken extensionBody, int nodeIndex);
    }
}
