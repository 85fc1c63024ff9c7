using Scope.BundleLoader.Components;

namespace Scope.BundleLoader
{
	/// <summary>
	/// Sometimes you need to add/override unity serializers immediately after the IUnitySceneSerializer is made.
	/// An IUnityComponentSerializerOverride is created, registered and consumed during the creation of an IUnitySceneSerializer.
	/// </summary>
	public interface IUnityComponentSerializerOverride {
		/// <param name="workLinkDeserializer">You can use this to get a reference to the json deserializer, if you need it to pass to a constructor.</param>
		/// <param name="unitySceneSerializer">This serializer is the one just about to be used. Use the OverrideSerializer method to add your new deserializer.</param>
		void Override(IWorkLinkDeserializer workLinkDeserializer, Scope.BundleLoader.Components.IUnitySceneSerializer unitySceneSerializer);
	}
}
