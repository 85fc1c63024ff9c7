/*
 * Deserializes a CanvasManager with no listed properties, then detaches its transform to the scene
 * root.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Scope.Publishing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader.Components
{
    public class CanvasManagerSerializer : SimpleSerializer<CanvasManager>
    {
        
        public CanvasManagerSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer) : base(deserializer, unitySceneSerializer, Array.Empty<string>()) { }

        public override async Task DeserializeAsync(CanvasManager component, JObject json)
        {
            await base.DeserializeAsync(component, json);

            
            // Runs after the base step; SetParent(null) keeps the world position by default, so
            // only the hierarchy changes.
            component.transform.SetParent(null);
        }
    }
}
