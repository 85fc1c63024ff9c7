using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Scope.BundleLoader;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
	/// <summary>
	/// Component for deserializing individual components from json into Unity. All implementations of this should be registered in IUnitySceneSerializer itself.
	/// </summary>
	public interface IUnityComponentSerializer
	{
		/// <summary>
		/// The type of component that this serializer can turn.
		/// </summary>
		Type ComponentType { get; }

		/// <summary>
		/// Deserialize the data provided to the json/jtoken parameter onto the component passed in here.
		/// Do not do anything expensive in this function, instead return a task that can be awaited.
		/// </summary>
		/// <param name="component">The object to hold the deserialized data.</param>
		/// <param name="json">The serialized data for this component. Typically this is everything inside of the extension listed by 'JSONKey'</param>
		/// <returns>A task</returns>
		Task DeserializeAsync(Component component, JObject json);
    }

	/// <summary>
	/// Component for deserializing individual components from json into Unity. All implementations of this should be registered in IUnitySceneSerializer itself.
	/// </summary>
	/// <typeparam name="T">The type of component that this serializer can turn.</typeparam>
	public interface IUnityComponentSerializer<T>: IUnityComponentSerializer where T: Component
	{
		/// <summary>
		/// Deserialize the data provided to the json/jtoken parameter onto the component passed in here.
		/// Do not do anything expensive in this function, instead return a task that can be awaited.
		/// </summary>
		/// <param name="component">The object to hold the deserialized data.</param>
		/// <param name="json">The serialized data for this component. Typically this is everything inside of the extension listed by 'JSONKey'</param>
		/// <returns>A task</returns>
		Task DeserializeAsync(T component, JObject json);
    }
	
}
