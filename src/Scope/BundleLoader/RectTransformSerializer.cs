/*
 * Applies serialized RectTransform layout to glTF nodes that have already been imported. Each JSON
 * entry names a node index plus pivot, min and max anchors, anchored position and size delta. The
 * work-link deserializer turns each of these into a Vector2. Changing the layout can move, rotate
 * or scale the node, so its local transform is captured first and restored last, and the imported
 * glTF transform always wins. A missing node is logged and skipped, and the remaining entries are
 * still processed.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class RectTransformSerializer : IRectTransformSerializer
    {
        public RectTransformSerializer(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer)
        {
            this.importer = importer ?? throw new ArgumentNullException(nameof(importer));
            this.deserializer = deserializer ?? throw new ArgumentNullException(nameof(deserializer));
        }
        
        /// <summary>
        /// Entries are awaited one after another in array order. An exception from one entry stops
        /// all later entries.
        /// </summary>
        public async Task DeserializeAllAsync(JArray rectTransforms)
        {
            foreach (JToken rectTransform in rectTransforms)
            {
                await DeserializeAsync(rectTransform);
            }
        }

        async Task DeserializeAsync(JToken rectTransformToken)
        {
            int index = rectTransformToken["node"].Value<int>();
            Transform target = importer.GetTransformForIndex(index);
            if (target != null)
            {
                // Captured before any RectTransform is added or changed, because both can alter
                // the local transform.
                var localTransform = new LocalTransformCache(target);
                var rectTransform = target.gameObject.GetComponent<RectTransform>();
                // An existing RectTransform is reused. Otherwise one is added, which replaces the
                // node's plain Transform.
                if (rectTransform == null)
                {
                    rectTransform = target.gameObject.AddComponent<RectTransform>();
                }

                // Pivot, anchors, position and size are set in this order. The captured transform
                // is restored afterwards in every case.
                rectTransform.pivot = await deserializer.DeserializeJTokenToObject<Vector2>(rectTransformToken["pivot"]);
                rectTransform.anchorMin = await deserializer.DeserializeJTokenToObject<Vector2>(rectTransformToken["anchors"]["min"]);
                rectTransform.anchorMax = await deserializer.DeserializeJTokenToObject<Vector2>(rectTransformToken["anchors"]["max"]);
                rectTransform.anchoredPosition = await deserializer.DeserializeJTokenToObject<Vector2>(rectTransformToken["anchoredPosition"]);
                rectTransform.sizeDelta = await deserializer.DeserializeJTokenToObject<Vector2>(rectTransformToken["sizeDelta"]);
                
                // NOTE Reset the transforms in case the pivot is off center and got
                // moved on pivot change or the transform got rotated by the anchored size
                localTransform.Apply(rectTransform);
            }
            else
            {
                Debug.LogError($"Failed to deserialize RectTransform. Node ({index}) does not exits.");
            }
        }

        private readonly IGLTFSceneImportContext importer;
        private readonly IWorkLinkDeserializer deserializer;
        
        /// <summary>
        /// Snapshot of local position, rotation and scale. These are value types, so later changes
        /// to the transform do not affect the snapshot.
        /// </summary>
        private class LocalTransformCache
        {
            public LocalTransformCache(Transform transform)
            {
                localPosition = transform.localPosition;
                localRotation = transform.localRotation;
                localScale = transform.localScale;
            }

            public void Apply(Transform to)
            {
                to.localPosition = localPosition;
                to.localRotation = localRotation;
                to.localScale = localScale;
            }

            private Vector3 localPosition;
            private Quaternion localRotation;
            private Vector3 localScale;
        }
    }
}
