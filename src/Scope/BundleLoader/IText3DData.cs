/*
 * 3D text for a node: text, anchor and color given both as Color and as hex string, read from
 * extras JSON.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
	public interface IText3DData
	{
		public int NodeIndex { get; }
		public string Text { get; }
		public Color Color { get; }
		public string HexColor { get; }
		public Text3DAnchor Anchor { get; }
	}

	public interface IText3DDeserializer
	{
		IText3DData Deserialize(JToken extraBody, int nodeIndex);
	}
}
