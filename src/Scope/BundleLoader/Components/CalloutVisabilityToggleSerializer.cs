/*
 * Deserializes a CalloutVisabilityToggle: the base serializer fills TargetIDs and
 * VisibilityToggleMode, then an optional ActiveMaterial index is resolved to a material through
 * the glTF import context.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
    public class CalloutVisabilityToggleSerializer : SimpleSerializer<CalloutVisabilityToggle>
    {
        private static readonly string[] SERIALIZE_PROPS = {
            nameof(CalloutVisabilityToggle.TargetIDs), nameof(CalloutVisabilityToggle.VisibilityToggleMode)
        };

        private readonly IGLTFSceneImportContext importContext;

        public CalloutVisabilityToggleSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, IGLTFSceneImportContext importContext) : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS)
        {
            if (ReferenceEquals(importContext, null))   { throw new ArgumentNullException(nameof(importContext));   }

            this.importContext = importContext;
        }

        public override async Task DeserializeAsync(CalloutVisabilityToggle component, JObject json)
        {
            await base.DeserializeAsync(component, json);
            
            // ActiveMaterial is optional: when the key is absent, the component keeps its current
            // material; when present, its integer index is looked up asynchronously, so index 2
            // yields the import context's material at index 2.
            if (json["ActiveMaterial"] != null)
            {
                var materialIndex = await deserializer.DeserializeJTokenToObject<int>(json["ActiveMaterial"]);
                var material = await importContext.GetMaterialForIndexAsync(materialIndex);
                component.ActiveMaterial = material;
            }
        }
    }
}
