/*
 * Asynchronously deserializes every rect transform entry in a JSON array.
 */
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    public interface IRectTransformSerializer
    {
        Task DeserializeAllAsync(JArray rectTransformsToken);
    }
}
