using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace Scope.BundleLoader.Components
{
	/// <summary>
	/// Serializer for converting Sprite objects between their serialized format and Unity Sprites
	/// </summary>
	public interface ISpriteSerializer {
		/// <summary>
		/// Converts Sprite serialized as json into a Unity Sprite object.
		/// </summary>
		/// <param name="json"></param>
		Task<Sprite> DeserializeSprite(JToken json);
	}
}
