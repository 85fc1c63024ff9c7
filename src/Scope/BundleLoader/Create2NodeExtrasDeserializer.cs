/*
 * Builds a table of extras for every node of a glTF scene. Deserialize walks the nodes in index
 * order, creates a fresh Create2NodeExtras for each and runs one helper per kind of data. Each
 * helper checks for its key, passes the token and node index to an injected deserializer and
 * appends the result to its own list. Lights come from the KHR_lights_punctual extension; every
 * other kind comes from the node's extras object.
 */
using GLTF.Extensions;
using GLTF.Schema;
using System;
using System.Collections.Generic;

namespace Scope.BundleLoader
{
    public class Create2NodeExtrasDeserializer : ICreate2NodeExtrasDeserializer
    {
        /// <summary>
        /// These keys are looked up in a node's extras; only the light key is read from the
        /// extensions dictionary instead.
        /// </summary>
        public const string NODE_VISIBILITY_EXTRA_KEY = "visibility";
        public const string NODE_TRIGGERS_EXTRA_KEY = "triggers";
        public const string ANNOTATION_EXTRA_KEY = "annotation";
        public const string AUDIO_EXTRA_KEY = "audio";
        public const string KHR_LIGHTS_PUNCTUAL_EXTENSION_KEY = "KHR_lights_punctual";
        public const string BILLBOARD_EXTRA_KEY = "billboard";
        public const string TEXT3D_EXTRA_KEY = "text3d";

        private readonly INodeVisibilityDeserializer nodeVisibilityDeserializer;
        private readonly ICalloutDataDeserializer calloutDataDeserializer;
        private readonly ITriggerDataDeserializer objectTriggerDeserializer;
        private readonly IAudioSourceDeserializer audioSourceDeserializer;
        private readonly IKHRLightDeserializer lightDeserializer;
        private readonly IBillboardDeserializer billboardDeserializer;
        private readonly IText3DDeserializer text3DDeserializer;

        public Create2NodeExtrasDeserializer(
            INodeVisibilityDeserializer nodeVisibilityDeserializer,
            ICalloutDataDeserializer calloutDataDeserializer,
            ITriggerDataDeserializer nodeTriggerDeserializer,
            IAudioSourceDeserializer audioSourceDeserializer,
            IKHRLightDeserializer lightDeserializer,
            IBillboardDeserializer billboardDeserializer,
            IText3DDeserializer text3DDeserializer)
        {
            this.nodeVisibilityDeserializer = nodeVisibilityDeserializer ?? throw new ArgumentNullException(nameof(nodeVisibilityDeserializer));
            this.calloutDataDeserializer = calloutDataDeserializer ?? throw new ArgumentNullException(nameof(calloutDataDeserializer));
            this.objectTriggerDeserializer = nodeTriggerDeserializer ?? throw new ArgumentNullException(nameof(nodeTriggerDeserializer));
            this.audioSourceDeserializer = audioSourceDeserializer ?? throw new ArgumentNullException(nameof(audioSourceDeserializer));
            this.lightDeserializer = lightDeserializer ?? throw new ArgumentNullException(nameof(lightDeserializer));
            this.billboardDeserializer = billboardDeserializer ?? throw new ArgumentNullException(nameof(billboardDeserializer));
            this.text3DDeserializer = text3DDeserializer ?? throw new ArgumentNullException(nameof(text3DDeserializer));
        }

        /// <summary>
        /// Keys run from 0 to the node count minus one, and every node gets an entry even without
        /// extras, so callers can index by any valid node index. Only the callout deserializer
        /// receives dataVersion.
        /// </summary>
        public Dictionary<int, ICreate2NodeExtras> Deserialize(GLTFRoot root, int dataVersion)
        {
            var nodeExtras = new Dictionary<int, ICreate2NodeExtras>();
            for (int i = 0; i < root.Nodes.Count; i++)
            {
                Create2NodeExtras extra = new Create2NodeExtras();
                Node node = root.Nodes[i];

                // Each helper writes only its own list, so reordering these calls does not change
                // which list receives which data.
                DeserializeLightReference(node, i, extra);
                DeserializeVisibilitySettings(node, i, extra);
                DeserializeCalloutData(node, i, extra, dataVersion);
                DeserializeObjectTriggers(node, i, extra);
                DeserializeAudioSources(node, i, extra);
                DeserializeBillboards(node, i, extra);
                DeserializeText3D(node, i, extra);
              
                nodeExtras.Add(i, extra);
            }

            return nodeExtras;
        }

        /// <summary>
        /// Only an extension stored as a DefaultExtension has its data handed on; an extension
        /// already parsed into another type is skipped without a log.
        /// </summary>
        private void DeserializeLightReference(Node node, int nodeIndex, Create2NodeExtras nodeExtras)
        {
            IExtension khrLightExt;
            if (node.Extensions != null && node.Extensions.TryGetValue(KHR_LIGHTS_PUNCTUAL_EXTENSION_KEY, out khrLightExt))
            {
                if (khrLightExt is DefaultExtension description)
                {
                    nodeExtras.LightReferences.Add(lightDeserializer.DeserializeNodeExtension(description.ExtensionData.Value, nodeIndex));
                }
            }
        }

        private void DeserializeVisibilitySettings(Node node, int nodeIndex, Create2NodeExtras nodeExtras)
        {
            // The pattern binds the token and then rejects a missing key, so the visibility
            // deserializer is called only with a token that is present.
            if (node.Extras != null && node.Extras[NODE_VISIBILITY_EXTRA_KEY] is var visibilityToken && visibilityToken != null)
            {
                INodeVisibility visibility = nodeVisibilityDeserializer.Deserialize(visibilityToken, nodeIndex);
                nodeExtras.VisibilitySettings.Add(visibility);
            }
        }

        /// <summary>
        /// A node yields at most one callout entry.
        /// </summary>
        private void DeserializeCalloutData(Node node, int nodeIndex, Create2NodeExtras nodeExtras, int dataVersion)
        {
            if (node.Extras != null && node.Extras[ANNOTATION_EXTRA_KEY] is var calloutToken && calloutToken != null)
            {
                ICalloutData calloutData = calloutDataDeserializer.Deserialize(calloutToken, nodeIndex, dataVersion);
                nodeExtras.CalloutData.Add(calloutData);
            }
        }

        /// <summary>
        /// Unlike the other kinds, triggers come back as a sequence and all of them are appended,
        /// so one node can carry several.
        /// </summary>
        private void DeserializeObjectTriggers(Node node, int nodeIndex, Create2NodeExtras nodeExtras)
        {
            if (node.Extras != null && node.Extras[NODE_TRIGGERS_EXTRA_KEY] is var objectTriggerToken && objectTriggerToken != null)
            {
                nodeExtras.ObjectTriggers.AddRange(objectTriggerDeserializer.Deserialize(objectTriggerToken, nodeIndex));
            }
        }

        /// <summary>
        /// A node yields at most one audio source, tagged with its node index.
        /// </summary>
        private void DeserializeAudioSources(Node node, int nodeIndex, Create2NodeExtras nodeExtras)
        {
            if (node.Extras != null && node.Extras[AUDIO_EXTRA_KEY] is var audioToken && audioToken != null)
            {
                IAudioSourceData audioSource = audioSourceDeserializer.Deserialize(audioToken, nodeIndex);
                nodeExtras.AudioSources.Add(audioSource);
            }
        }

        /// <summary>
        /// Adds at most one billboard entry per node, and only when the key is present.
        /// </summary>
        private void DeserializeBillboards(Node node, int nodeIndex, Create2NodeExtras nodeExtras)
        {

            if (node.Extras != null && node.Extras[BILLBOARD_EXTRA_KEY] is var billboardToken && billboardToken != null)
            {
                IBillboardData billboardSettings = billboardDeserializer.Deserialize(billboardToken, nodeIndex);
                nodeExtras.BillboardData.Add(billboardSettings);
            }
        }

        /// <summary>
        /// Like the other helpers, it leaves its list empty when the key is absent.
        /// </summary>
        private void DeserializeText3D(Node node, int nodeIndex, Create2NodeExtras nodeExtras)
        {
            if (node.Extras != null && node.Extras[TEXT3D_EXTRA_KEY] is var text3DToken && text3DToken != null)
            {
                IText3DData text3DData = text3DDeserializer.Deserialize(text3DToken, nodeIndex);
                nodeExtras.Text3DData.Add(text3DData);
            }
        }
    }
}
