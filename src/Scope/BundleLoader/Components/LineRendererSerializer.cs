/*
 * Rebuilds a LineRenderer from JSON. Positions and the width curve are set directly. The listed
 * colour, material and vertex-count members go through the generic field/property pass. The stored
 * start/end widths and optional multiplier are then turned into a single widthMultiplier. Unity
 * draws width as widthCurve times widthMultiplier, so the stored widths are divided by the curve's
 * first or last key value to recover a multiplier that reproduces them.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
    public class LineRendererSerializer : SimpleSerializer<LineRenderer>
    {
        private const string STARTWIDTHKEY = "startWidth";
        private const string ENDWIDTHKEY = "endWidth";
        private const string WIDTHMULTIPLIERKEY = "widthMultiplier";
        private const string POSITIONSKEY = "positions";
        private const string WIDTHCURVEKEY = "widthCurve";

        private static readonly string[] SERIALIZE_PROPS = new string[]
        {
        "useWorldSpace",
        "startColor",
        "shadowCastingMode",
        "textureMode",
        "receiveShadows",
        "endColor",
        "sharedMaterials",
        nameof(LineRenderer.numCornerVertices),
        nameof(LineRenderer.numCapVertices)
        };

        public LineRendererSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer)
            : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS)
        {
        }

        public override async Task DeserializeAsync(LineRenderer component, JObject json)
        {
            Vector3[] positions = await this.deserializer.DeserializeJTokenToObject<Vector3[]>((json[POSITIONSKEY]));

            // The count must be set before SetPositions so the renderer holds exactly the
            // deserialized number of points.
            component.positionCount = positions.Length;
            component.SetPositions(positions);

            // Must be loaded before the widths below, because they are divided by this curve's
            // first and last key values.
            AnimationCurve widthCurve = await this.deserializer.DeserializeJTokenToObject<AnimationCurve>(json[WIDTHCURVEKEY]);
            component.widthCurve = widthCurve;

            await base.DeserializeAsync(component, json);
            LineRendererWidth start = await LineRendererWidth.Deserialize(json[STARTWIDTHKEY], deserializer, GetFirstCurveValue(widthCurve));
            LineRendererWidth end = await LineRendererWidth.Deserialize(json[ENDWIDTHKEY], deserializer, GetLastCurveValue(widthCurve));
            // Precedence: an explicit multiplier, then a valid start width, then a valid end
            // width, otherwise 0.
            component.widthMultiplier = await GetWidthMultiplier(json[WIDTHMULTIPLIERKEY], start, end);
        }

        private async Task<float> GetWidthMultiplier(JToken widthMultiplierToken, LineRendererWidth start, LineRendererWidth end)
        {
            if (widthMultiplierToken != null)
            {
                // A present token wins even if start and end are valid; the curve-based widths are
                // then ignored.
                return await deserializer.DeserializeJTokenToObject<float>(widthMultiplierToken);
            }
            else if (start.IsValid)
            {
                // Example: startWidth 0.2 with a first curve key of 0.5 gives multiplier 0.4, so
                // 0.5 × 0.4 redraws the 0.2 start width.
                return start.Width;
            }
            else if (end.IsValid)
            {
                return end.Width;
            }
            else
            {
                Debug.LogError("Setting line width to 0");
                return 0;
            }
        }

        private float GetFirstCurveValue(AnimationCurve curve)
        {
            // Value of the curve's first key, the width factor at the line's start.
            return curve[0].value;
        }

        private float GetLastCurveValue(AnimationCurve curve)
        {
            // Value of the curve's last key, the width factor at the line's end.
            return curve[curve.length - 1].value;
        }

        /// <summary>
        /// Pairs a stored width with the curve value at the same end of the line. It is usable only
        /// when both are non-zero, which also keeps the division in Width away from zero.
        /// </summary>
        private class LineRendererWidth
        {
            private float deserializedWidth = 0;
            private float curveValue = 0;
            public bool IsValid { get; private set; }

            public float Width
            {
                get
                {
                    // Callers check IsValid first; GetWidthMultiplier only reads Width after such
                    // a check.
                    if (IsValid == false)
                    {
                        throw new InvalidOperationException("Width is invalid");
                    }

                    return deserializedWidth / curveValue;
                }
            }

            private LineRendererWidth()
            {
            }

            public static async Task<LineRendererWidth> Deserialize(JToken jToken, IWorkLinkDeserializer deserializer, float curveValue)
            {
                // A missing token leaves width at 0, which makes the result invalid rather than
                // failing.
                float width = 0;
                if (jToken != null)
                {
                    width = await deserializer.DeserializeJTokenToObject<float>(jToken);
                }

                // Approximately treats tiny floats as zero too, so near-zero widths or curve keys
                // count as absent.
                bool widthIsValid = !Mathf.Approximately(width, 0);
                bool curveIsValid = !Mathf.Approximately(curveValue, 0);

                return new LineRendererWidth()
                {
                    IsValid = (curveIsValid && widthIsValid),
                    deserializedWidth = width,
                    curveValue = curveValue
                };
            }
        }
    }
}
