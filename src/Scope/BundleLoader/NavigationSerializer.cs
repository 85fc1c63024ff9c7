/*
 * Rebuilds a Unity UI Navigation from JSON that stores the mode as an integer enum value and four
 * neighbours as glTF node indices. Each index other than -1 is resolved through the import context
 * to a Transform and then to its Selectable. Neighbour nodes therefore must already be imported,
 * and all five keys must be present in the JSON.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
    using Selectable = UnityEngine.UI.Selectable;
    public static class NavigationSerializer
    {
        /// <summary>
        /// Index written for an empty neighbour slot. That slot then keeps the default value of the
        /// new Navigation.
        /// </summary>
        private const int NODE_INDEX_NONE = -1;

        public static Navigation Deserialize(IGLTFSceneImportContext importer, JToken json)
        {
            var navigation = new Navigation();
            navigation.mode = (Navigation.Mode) json["mode"].Value<int>();

            int selectOnDown = json["selectOnDown"].Value<int>();
            if (selectOnDown != NODE_INDEX_NONE)
                navigation.selectOnDown = importer.GetTransformForIndex(selectOnDown).GetComponent<Selectable>();

            int selectOnLeft = json["selectOnLeft"].Value<int>();
            if (selectOnLeft != NODE_INDEX_NONE)
                navigation.selectOnLeft = importer.GetTransformForIndex(selectOnLeft).GetComponent<Selectable>();

            int selectOnRight = json["selectOnRight"].Value<int>();
            if (selectOnRight != NODE_INDEX_NONE)
                navigation.selectOnRight = importer.GetTransformForIndex(selectOnRight).GetComponent<Selectable>();

            int selectOnUp = json["selectOnUp"].Value<int>();
            if (selectOnUp != NODE_INDEX_NONE)
                navigation.selectOnUp = importer.GetTransformForIndex(selectOnUp).GetComponent<Selectable>();

            return navigation;
        }
    }
}
