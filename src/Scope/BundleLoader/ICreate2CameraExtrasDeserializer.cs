/*
 * Reads camera extras, such as the interactive-mode flag, from a JSON extras token.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public interface ICreate2CameraExtrasDeserializer
    {
        ICreate2CameraExtras Deserialize(JToken extraBody);
    }
}
