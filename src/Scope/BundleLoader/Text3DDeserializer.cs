using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
	public class Text3DDeserializer : IText3DDeserializer
	{
		public IText3DData Deserialize(JToken extraBody, int nodeIndex)
		{
			// ToObject throws if the token cannot be read into Text3DData, and nothing here
			// catches it.
			var data = extraBody.ToObject<Text3DData>();
			data.NodeIndex = nodeIndex;

			if (TryGetColorForHexValue(data.HexColor, out var color))
			{
				data.Color = color;
			}
			else
			{
				Debug.LogError($"[Text3DDeserializer] Could not convert serialized color value: {data.HexColor}");
				data.Color = Color.white;
			}

			return data;
		}

		private bool TryGetColorForHexValue(string hexValue, out Color color)
		{
			// Rewrites 0x to # so ColorUtility accepts it; example 0xff8800 becomes #FF8800. A
			// missing color makes HexColor null and is reported as not parsed.
			if (hexValue == null)
			{
				color = default;
				return false;
			}
			var unityHex = hexValue.Replace("0x", "#").ToUpper();
			return ColorUtility.TryParseHtmlString(unityHex, out color);
		}
	}
}
