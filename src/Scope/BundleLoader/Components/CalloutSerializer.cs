/*
 * Builds callout views from JSON. For each entry in the views array, it reads the model fields one
 * after another through the deserializer, finds the target transform by GUID, and instantiates the
 * Callout prefab under that target with the model applied. Fonts come from the font loader, not
 * from the JSON. Entries are processed one at a time, each awaited before the next.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
    public static class CalloutSerializer
    {
        public const string CalloutPrefabPath = "Callout";

        private const string KEY_ID = "id";
        private const string KEY_TARGET_GUID = "targetGUID";
        private const string KEY_TITLE = "title";
        private const string KEY_DESCRIPTION = "description";
        private const string KEY_VISIBLE = "visible";
        private const string KEY_BILLBOARD = "billboard";
        private const string KEY_SCALE = "scale";
        private const string KEY_OFFSET = "offset";
        private const string KEY_CALLOUT_PANEL_DIRECTION = "calloutPanelDirection";
        private const string KEY_LINE_ENDPOINT_OFFSET = "lineEndpointOffset";
        private const string KEY_TITLE_TEXT_COLOR = "titleTextColor";
        private const string KEY_TITLE_BACKGROUND_COLOR = "titleBackgroundColor";
        private const string KEY_DESCRIPTION_TEXT_COLOR = "descriptionTextColor";
        private const string KEY_DESCRIPTION_BACKGROUND_COLOR = "descriptionBackgroundColor";
        private const string KEY_LINE_COLOR = "lineColor";

        private const string KEY_VIEWS = "views";

        /// <summary>
        /// A null json returns without loading anything; otherwise json must hold a views array,
        /// since the loop iterates it directly.
        /// </summary>
        public static async Task DeserializeAllAsync(IWorkLinkDeserializer deserializer, JToken json, IFontLoader fontLoader)
        {
            if (json == null) { return; }

            // Loaded once per call and reused as the template for every instantiated callout.
            var calloutResource = Resources.Load<GameObject>(CalloutPrefabPath);

            var jsonViewArray = json.Value<JArray>(KEY_VIEWS);
            foreach (var jsonView in jsonViewArray)
            {
                var model = await DeserializeModel(deserializer, jsonView, fontLoader);

                // The callout is parented to the model's target; when no object carries the target
                // GUID, the target is null and the callout is created without a parent.
                var callout = UnityEngine.Object.Instantiate(calloutResource, model.Target);
                // The prefab must carry a BaseCalloutView (or a subclass) on its root, because
                // GetComponent is called on the instance itself.
                callout.GetComponent<UI.BaseCalloutView>().SetModel(model);
            }
        }

        /// <summary>
        /// Each key is read with the generic deserializer call, so with WorkLinkDeserializer a
        /// missing key yields the type's default: no visible key gives false and no scale key gives
        /// 0, and the model carries those values.
        /// </summary>
        private static async Task<UI.CalloutViewModel> DeserializeModel(IWorkLinkDeserializer deserializer, JToken json, IFontLoader fontLoader)
        {
            var id = await deserializer.DeserializeJTokenToObject<Guid>(json[KEY_ID]);
            var targetGUID = await deserializer.DeserializeJTokenToObject<Guid>(json[KEY_TARGET_GUID]);
            // TryFind's result is null-checked with ?., so an unresolved GUID leaves target null
            // instead of throwing here.
            var target = Publishing.GuidComponent.TryFind(targetGUID)?.transform;
            var title = await deserializer.DeserializeJTokenToObject<string>(json[KEY_TITLE]);
            var description = await deserializer.DeserializeJTokenToObject<string>(json[KEY_DESCRIPTION]);
            var visible = await deserializer.DeserializeJTokenToObject<bool>(json[KEY_VISIBLE]);
            var billboard = await deserializer.DeserializeJTokenToObject<bool>(json[KEY_BILLBOARD]);
            var scale = await deserializer.DeserializeJTokenToObject<float>(json[KEY_SCALE]);
            var offset = await deserializer.DeserializeJTokenToObject<Vector3>(json[KEY_OFFSET]);
            var calloutPanelDirection = await deserializer.DeserializeJTokenToObject<UI.CalloutPanelDirection>(json[KEY_CALLOUT_PANEL_DIRECTION]);
            var lineEndpointOffset = await deserializer.DeserializeJTokenToObject<Vector3>(json[KEY_LINE_ENDPOINT_OFFSET]);
            var titleTextColor = await deserializer.DeserializeJTokenToObject<Color>(json[KEY_TITLE_TEXT_COLOR]);
            var titleBackgroundColor = await deserializer.DeserializeJTokenToObject<Color>(json[KEY_TITLE_BACKGROUND_COLOR]);
            var descriptionTextColor = await deserializer.DeserializeJTokenToObject<Color>(json[KEY_DESCRIPTION_TEXT_COLOR]);
            var descriptionBackgroundColor = await deserializer.DeserializeJTokenToObject<Color>(json[KEY_DESCRIPTION_BACKGROUND_COLOR]);
            var lineColor = await deserializer.DeserializeJTokenToObject<Color>(json[KEY_LINE_COLOR]);

            // Title and description fonts are loaded again for every callout through the font
            // loader.
            return new UI.CalloutViewModel
            {
                ID = id,
                Target = target,
                Title = title,
                Description = description,
                Visible = visible,
                Billboard = billboard,
                Scale = scale,
                Offset = offset,
                CalloutPanelDirection = calloutPanelDirection,
                LineEndpointOffset = lineEndpointOffset,
                TitleTextColor = titleTextColor,
                TitleBackgroundColor = titleBackgroundColor,
                DescriptionTextColor = descriptionTextColor,
                DescriptionBackgroundColor = descriptionBackgroundColor,
                LineColor = lineColor,
                TitleFont = fontLoader.LoadDINProBold(),
                DescriptionFont = fontLoader.LoadDINProBlack()
            };
        }
    }
}
