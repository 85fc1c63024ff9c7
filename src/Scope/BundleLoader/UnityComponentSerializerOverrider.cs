/*
 * Registers a custom serializer for component type T on a scene serializer. The factory delegate
 * given at construction is called on every Override call with the work-link deserializer and the
 * scene serializer. Each call therefore creates a fresh serializer, installed for T on the scene
 * serializer passed in.
 */
using System;
using Scope.BundleLoader.Components;

namespace Scope.BundleLoader
{
    public class UnityComponentSerializerOverrider<T> : IUnityComponentSerializerOverride
    where T : UnityEngine.Component
    {
        public delegate IUnityComponentSerializer<T> SerializerFactory(
            IWorkLinkDeserializer workLinkDeserializer, IUnitySceneSerializer unitySceneSerializer);

        private readonly UnityComponentSerializerOverrider<T>.SerializerFactory serializerFactory;

        public UnityComponentSerializerOverrider(UnityComponentSerializerOverrider<T>.SerializerFactory serializerFactory)
        {
            this.serializerFactory = serializerFactory ?? throw new ArgumentNullException(nameof(serializerFactory));
        }

        public void Override(IWorkLinkDeserializer worklinkDeserializer, IUnitySceneSerializer unitySceneSerializer)
        {
            var component = serializerFactory(worklinkDeserializer, unitySceneSerializer);
            unitySceneSerializer.OverrideSerializer<T>(component);
        }
    }
}
