using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
	/// <summary>
	/// Component for deserializing individual components from json into Unity. All implementations of this should be registered in IUnitySceneSerializer itself.
	/// </summary>
	public interface ISpriteComponentSerializer: IUnityComponentSerializer
	{
		/// <summary>
		/// The key naming the JSON extension that this serializer reads the sprite data from.
		/// </summary>
		string JSONKey { get; }
    }

}
