/*
 * Rebuilds a UI ColorBlock by handing the four colors to the shared deserializer, awaiting each in
 * turn, and reading the two scalar fields directly.
 */
using GLTF;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
    public class ColorBlockSerializer : ICustomTypeSerializer
    {
        public Type SerializeType => typeof(ColorBlock);

        public async Task<object> DeserializeAsync(JToken json, IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            // Color parsing is left to whatever the deserializer has registered for Color, so this
            // reader stays independent of how colors are encoded.
            var disabledColor = await deserializer.DeserializeJTokenToObject<Color>(json["disabledColor"]);
            var highlightedColor = await deserializer.DeserializeJTokenToObject<Color>(json["highlightedColor"]);
            var normalColor = await deserializer.DeserializeJTokenToObject<Color>(json["normalColor"]);
            var pressedColor = await deserializer.DeserializeJTokenToObject<Color>(json["pressedColor"]);

            // The initializer starts from a zeroed ColorBlock, so any field not listed here stays
            // at its default value.
            return new ColorBlock()
            {
                colorMultiplier = json["colorMultiplier"].Value<float>(),
                fadeDuration = json["fadeDuration"].Value<float>(),
                disabledColor = disabledColor,
                highlightedColor = highlightedColor,
                normalColor = normalColor,
                pressedColor = pressedColor
            };
        }
    }
}
