using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader.Components
{
    public class ScopeAssetDeserializer : SimpleSerializer<ScopeAsset>
    {
        // ScopeAsset changes its data under the hood in Initialize(), thus its data is deserialized BEFORE that occurs.
        static private string[] SerializedFields = new string[]
            {
        "initialized",
        "defaultState"
            };
        public ScopeAssetDeserializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer)
            :base(deserializer, unitySceneSerializer, SerializedFields)
        {
        }

        /// <summary>
        /// Initialize runs only after the stored fields are restored, so it starts from the
        /// published state.
        /// </summary>
        public override async Task DeserializeAsync(ScopeAsset component, JObject json)
        {
            await base.DeserializeAsync(component, json);
            component.Initialize();
        }
    }
}
