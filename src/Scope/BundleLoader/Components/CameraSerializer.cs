/*
 * Restores a Camera from JSON: it assigns the target texture, lets the base serializer copy the
 * listed camera properties, ensures a GuidComponent matching cameraGuid, and finally registers the
 * camera with the target texture applier.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.BundleLoader.Components
{
    public class CameraSerializer : SimpleSerializer<Camera>
    {
        private readonly ITargetTextureApplier targetTextureApplier;
        private static readonly string[] SERIALIZE_PROPS = {
            nameof(Camera.clearFlags), nameof(Camera.backgroundColor), nameof(Camera.cullingMask),
            nameof(Camera.orthographic), nameof(Camera.orthographicSize), nameof(Camera.nearClipPlane),
            nameof(Camera.farClipPlane), nameof(Camera.rect), nameof(Camera.depth), nameof(Camera.aspect),
            nameof(Camera.backgroundColor), nameof(Camera.allowHDR), nameof(Camera.allowMSAA),
            nameof(Camera.fieldOfView)
        };

        public CameraSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, ITargetTextureApplier targetTextureApplier) : base(deserializer, unitySceneSerializer, SERIALIZE_PROPS)
        {
            if (ReferenceEquals(targetTextureApplier, null))    { throw new ArgumentNullException(nameof(targetTextureApplier));    }

            this.targetTextureApplier = targetTextureApplier;
        }

        public override async Task DeserializeAsync(Camera component, JObject json)
        {
            // targetTexture is set before the base step copies the other listed properties; a
            // missing key leaves it null under WorkLinkDeserializer.
            component.targetTexture = await deserializer.DeserializeJTokenToObject<RenderTexture>(json["targetTexture"]);
            await base.DeserializeAsync(component, json);

            // A missing cameraGuid yields Guid.Empty with WorkLinkDeserializer. An existing
            // GuidComponent is never overwritten: a mismatch is only logged and the old GUID
            // stays.
            var cameraGuid = await deserializer.DeserializeJTokenToObject<Guid>(json["cameraGuid"]);
            var guidComponent = component.gameObject.GetComponent<Publishing.GuidComponent>();
            if (guidComponent == null)
            {
                guidComponent = component.gameObject.AddComponent<Publishing.GuidComponent>();
                guidComponent.SetGuid(cameraGuid);
            }
            else if (guidComponent.Guid != cameraGuid)
            {
                Debug.LogError("[CameraSerializer] cameraGuid != existing guid");
            }
            
            // Registration happens last, after the texture, properties and GUID are in place.
            targetTextureApplier.AddCamera(component);
        }
    }
}
