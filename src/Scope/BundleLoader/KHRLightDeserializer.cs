/*
 * Turns KHR_lights_punctual extension JSON into light objects. The root extension yields the light
 * definitions in array order. Each node extension yields a reference that pairs the node's index
 * with a light index into that list.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public class KHRLightDeserializer : IKHRLightDeserializer
    {
        public const string LIGHTS_KEY = "lights";

        public IKHRLightReference DeserializeNodeExtension(JToken extensionBody, int nodeIndex)
        {
            var lightReference = extensionBody.ToObject<KHRLightReference>();
            lightReference.NodeIndex = nodeIndex;
            return lightReference;
        }

        public List<IKHRLight> DeserializeRootExtension(JToken extensionBody)
        {
            var lightsList = new List<IKHRLight>();
            foreach (var lightToken in extensionBody[LIGHTS_KEY].Value<JArray>())
            {
                var light = lightToken.ToObject<KHRLight>();
                lightsList.Add(light);
            }
            return lightsList;
        }
    }
}
