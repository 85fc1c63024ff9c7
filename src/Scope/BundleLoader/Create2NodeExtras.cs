/*
 * Holds the extras parsed for one glTF node, one list for each kind of data. The deserializer
 * fills the public lists directly, and consumers see the same lists through the interface as
 * read-only lists. Every list starts empty, so a node without a given extra gives an empty list
 * rather than null.
 */
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public class Create2NodeExtras : ICreate2NodeExtras
    {
        IReadOnlyList<INodeVisibility> ICreate2NodeExtras.VisibilitySettings => VisibilitySettings;
        IReadOnlyList<ITriggerData> ICreate2NodeExtras.ObjectTriggers => ObjectTriggers;
        IReadOnlyList<ICalloutData> ICreate2NodeExtras.CalloutData => CalloutData;
        IReadOnlyList<IAudioSourceData> ICreate2NodeExtras.AudioSources => AudioSources;
        IReadOnlyList<IKHRLightReference> ICreate2NodeExtras.LightReferences => LightReferences;

        IReadOnlyList<IBillboardData> ICreate2NodeExtras.BillboardData => BillboardData;
        IReadOnlyList<IText3DData> ICreate2NodeExtras.Text3DData => Text3DData;

        /// <summary>
        /// Each explicit interface property returns this same list instance, so items added later
        /// stay visible through it.
        /// </summary>
        public List<INodeVisibility> VisibilitySettings = new List<INodeVisibility>();
        public List<ITriggerData> ObjectTriggers = new List<ITriggerData>();
        public List<ICalloutData> CalloutData = new List<ICalloutData>();
        public List<IAudioSourceData> AudioSources = new List<IAudioSourceData>();
        public List<IKHRLightReference> LightReferences = new List<IKHRLightReference>();
        public List<IBillboardData> BillboardData = new List<IBillboardData>();
        public List<IText3DData> Text3DData = new List<IText3DData>();
    }
}
