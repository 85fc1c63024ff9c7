/*
 * Sets the sprite of an arbitrary component through an adapter. When the JSON has a "sprite"
 * token, the factory wraps the component in an IComponentSpriteAdapter, and the shared
 * ISpriteSerializer decodes the sprite that is assigned through it. Without the token the
 * component is left unchanged.
 */
using System.Threading.Tasks;
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
    public class SpriteComponentSerializer : ISpriteComponentSerializer, IUnityComponentSerializer
    {
        private readonly Func<Component, IComponentSpriteAdapter> adapterFactory;
        private readonly ISpriteSerializer spriteSerializer;

        public SpriteComponentSerializer(Func<Component,IComponentSpriteAdapter> adapterFactory, ISpriteSerializer spriteSerializer)
        {
            this.adapterFactory = adapterFactory ?? throw new System.ArgumentNullException(nameof(adapterFactory));
            this.spriteSerializer = spriteSerializer ?? throw new ArgumentNullException(nameof(spriteSerializer));
        }

        /// <summary>
        /// Reports Sprite rather than the component it writes to. Instances here are built with
        /// image and sprite-renderer adapter factories instead of taking a slot in the scene table.
        /// </summary>
        public Type ComponentType => typeof(Sprite);

        public string JSONKey => "sprite";

        public async Task DeserializeAsync(Component component, JObject json)
        {
            if (json[JSONKey] != null)
            {
                // The adapter is created only when a sprite is present, so a component without one
                // never gets an adapter.
                var adapter = adapterFactory(component);
                adapter.Sprite = await spriteSerializer.DeserializeSprite(json[JSONKey]);
            }
        }
    }
}
