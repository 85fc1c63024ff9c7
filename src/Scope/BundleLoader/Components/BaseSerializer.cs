/*
 * Base for component deserializers: it requires a non-null deserializer, reports T as the
 * component type, and routes untyped calls to the typed abstract overload that subclasses
 * implement.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
    public abstract class BaseSerializer<T> : IUnityComponentSerializer<T>, IUnityComponentSerializer where T : Component
    {

        protected readonly IWorkLinkDeserializer deserializer;

        protected BaseSerializer(IWorkLinkDeserializer deserializer)
        {
            if (ReferenceEquals(deserializer, null))    { throw new ArgumentNullException(nameof(deserializer));    }

            this.deserializer = deserializer;
        }

        Type IUnityComponentSerializer.ComponentType => typeof(T);

        /// <summary>
        /// The cast throws InvalidCastException when the component is not a T.
        /// </summary>
        public async Task DeserializeAsync(Component component, JObject json) => await DeserializeAsync((T)component, json);

        public abstract Task DeserializeAsync(T component, JObject json);
    }
}
