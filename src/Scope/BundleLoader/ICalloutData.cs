/*
 * Callout settings for a node: title and description text with their colors, line color, offset,
 * scale and layout version.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
    public interface ICalloutData
    {
        int NodeIndex { get; }
        bool IsVisibile { get; }
        float Scale { get; }

        string Title { get; }
        SerializableRGBColor TitleTextColor { get; }
        SerializableRGBAColor TitleBackgroundColor { get; }

        string Description { get; }
        SerializableRGBColor DescriptionTextColor { get; }
        SerializableRGBAColor DescriptionBackgroundColor { get; }

        /// <summary>
        /// Nullable, like WorldScale, so a bundle may leave the line color unset.
        /// </summary>
        SerializableRGBAColor? LineColor { get; }
        SerializableVector3 Offset { get; }
        SerializableVector2? WorldScale { get; }

        int LayoutVersion { get; }
    }

    public interface ICalloutDataDeserializer
    {
        /// <summary>
        /// Unlike most node deserializers here, this one also receives the bundle data version.
        /// </summary>
        ICalloutData Deserialize(JToken extraBody, int nodeIndex, int dataVersion);
    }
}
