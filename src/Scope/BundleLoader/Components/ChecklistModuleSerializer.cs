/*
 * Fills a ChecklistModule from its "items" JSON through the shared field/property path, then
 * numbers checklist items. After loading, it walks every step of every sequence in the global
 * scope flow and asks the module for that step's checklist. Steps without a checklist are skipped.
 */
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Scope.BundleLoader.Components.Canvas;

namespace Scope.BundleLoader.Components
{
    public class ChecklistModuleSerializer : SimpleSerializer<ChecklistModule>
    {
        private static readonly string[] SERIALIZE_PROPS = new string[]
            {
            "items"
            };

        public ChecklistModuleSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer)
        :base(deserializer, unitySceneSerializer, SERIALIZE_PROPS)
        {
        }

        public override async Task DeserializeAsync(ChecklistModule component, JObject json)
        {
            // Runs first so the numbering below works on the items just loaded from JSON.
            await base.DeserializeAsync(component, json);

            // set item IDs
            foreach (var step in ScopeSDK.sdk.scopeFlow.Sequences.SelectMany(sequence => sequence.SequenceSteps))
            {
                var checklist = component.ChecklistForStep(step);
                if (checklist == null)
                    continue;

                var items = checklist.Items;
                // IDs follow list position, so a checklist of three items gets IDs 0, 1 and 2,
                // overwriting any ID the items already held.
                for (int i = 0; i < items.Count; ++i)
                    items[i].ID = i;
            }
        }
    }
}
