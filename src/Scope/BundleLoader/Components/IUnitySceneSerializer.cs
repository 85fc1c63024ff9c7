using Newtonsoft.Json.Linq;
using Scope.BundleLoader;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
	/// <summary>
	/// Component for deserializing individual components from json into Unity. All implementations of this should be registered in IUnitySceneSerializer itself.
	/// </summary>
	public interface IUnitySceneSerializer
	{
		/// <summary>
		/// If you have a different serializer that you prefer over the default ones in the sdk,
		///	you can override them by using this function.
		/// If you override a serializer for say a component that is also added to a prefab, you MUST make sure you also override the UnityJsonDeserializer AddPrefab functions, to use the new deserializer.
		///	That would look like this:
		///		serializer = new UnityJsonDeserializer(
		///			dependencyRecords: dependencyRecords,
		///			sceneSerializer: sceneSerializer,
		///			uiDataDeserializer: uiDataDeserializer,
		///			triggerDataDeserializer: triggerDataDeserializer,
		///			addNodeToUnityMaterial: addNodeToUnityMaterial);
		///			deserializer.AddPrefab(name: neighborStationAssets[0].name, prefab: neighborStationAssets[0]);
		///			deserializer.AddPrefab(name: neighborStationAssets[1].name, prefab: neighborStationAssets[1]);
		///		serializer.OverrideSerializer<BillboardedImageComponent>(withSerializer: new BillboardedImageComponentSerializer(prefabs: this.imagePrefabs, jsonDeserializer: serializer));
		///	You can see here that serializer is passed to the constructor of BillboardedImageComponentSerializer and that the UnityJsonDeserializer also uses that serializer, by passing it to it's constructor otherwise.
		/// <paramref name="withSerializer">New serializer to register to deserialize T</paramref>
		/// </summary>
		void OverrideSerializer<T>(IUnityComponentSerializer withSerializer) where T : Component;

		/// <summary>
		/// Attempts to deserialize all components on all nodes.
		/// This code is optimized around doing all the non-coroutine parsing first, so that the deserialized objects are all setup in an order that will cause the code to run faster.
		/// </summary>
		/// <param name="allComponents">The collection of all components on all nodes on this scene.</param>
		/// <returns>An iterator for each component that was deserialized and the error that caused it to fail, if any.</returns>
		IEnumerable<DeserializationProgress> DeserializeAll(JObject allComponents);

		/// <summary>
		/// Gets an enumerable of all the supported component types, in an unspecified order.
		/// </summary>
		IEnumerable<Type> GetSupportedTypes();

		/// <summary>
		/// JSON deserializer that can deser a named property or field, and set its value to the provided value
		/// </summary>
		/// <param name="json"></param>
		/// <param name="component"></param>
		/// <typeparam name="T"></typeparam>
		/// <param name="names"></param>
		/// <returns></returns>
		Task DeserializeComponentFieldsAndProps<T>(JObject json, Component component, params string[] names) where T : Component;
	}
}
