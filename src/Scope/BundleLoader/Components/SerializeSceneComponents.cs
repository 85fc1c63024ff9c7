/*
 * Drives scene-wide component deserialization. The constructor builds an ordered table of per-type
 * serializers. DeserializeAll walks that table, reads each type's JSON array, and attaches or
 * reuses the component on the node named by "_node". It then awaits each serializer's task while
 * yielding progress, so a caller can spread the work across frames. Simple serializers call back
 * into DeserializeComponentFieldsAndProps. That method uses a static reflection cache to set the
 * listed public fields and properties from JSON.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Video;
using Scope.BundleLoader.Components;
using Scope.BundleLoader.Components.Canvas;
using Scope.BundleLoader.Components.Particles;
using Scope.RemoteAR.UI.Voice;
using System.Reflection;

namespace Scope.BundleLoader.Components
{
    /// <summary>
    /// Progress is the fraction of components handled so far, from 0 to 1. An entry carrying an
    /// Error leaves Progress at its default 0.
    /// </summary>
    public class DeserializationProgress
    {
        public float Progress;
        public ScopeBundleErrorMessage Error;
    }

    public class SerializeSceneComponents : IUnitySceneSerializer
    {
        /// <summary>
        /// About 0.0667 seconds: DeserializeAll yields an extra pause once more than this much real
        /// time has passed since its last timed yield.
        /// </summary>
        const float YIELD_PERIOD = 1.0f / 15.0f; // 15 fps

        /// <summary>
        /// Resolves a list of member names to the public fields and properties of a type, fields
        /// taking precedence over properties of the same name.
        /// </summary>
        private class FieldsAndProps
        {
            /// <summary>
            /// Static cache shared by all instances and keyed by type, so each type's members are
            /// reflected only once.
            /// </summary>
            private static readonly Dictionary<Type, TypeInfos> TypeInfo = new Dictionary<Type, TypeInfos>();

            public readonly IEnumerable<FieldInfo> fields;
            public readonly IEnumerable<PropertyInfo> props;

            public FieldsAndProps(Type forType, string[] names)
            {
                bool isNewType = !TypeInfo.TryGetValue(forType, out TypeInfos infos);
                if (isNewType) {
                    infos = new TypeInfos {
                        fieldInfos = forType.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static),
                        propInfos = forType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    };
                    TypeInfo.Add(forType, infos);
                }

                // Lazy queries that re-run on each enumeration against the cached arrays.
                fields = infos.fieldInfos.Where(x => names.Contains(x.Name));
                var fieldNames = fields.Select(x => x.Name);
                // A name matching both a field and a property is used only as a field.
                props = infos.propInfos.Where(x => names.Contains(x.Name) && !fieldNames.Contains(x.Name));

                // Missing names are reported only the first time a type is seen. A later call with
                // a different name list for a cached type logs nothing.
                if (isNewType)
                {
                    // Example: names {"color","foo"} where only color exists leaves remaining =
                    // {"foo"}, which is logged.
                    var remaining = names.Except(fields.Select(f => f.Name).Concat(props.Select(p => p.Name)));
                    if (remaining.Any())
                    {
                        UnityEngine.Debug.LogError($"Failed to find properties or fields {BoltUtils.Join(remaining, ", ")} for type {forType}. They were either stripped by il2cpp and need to be added to the link.xml, or they were removed in a Unity version bump.");
                    }
                }
            }

            struct TypeInfos
            {
                public FieldInfo[] fieldInfos;
                public PropertyInfo[] propInfos;
            }
        }

        // in order of which components are deserialized
        private readonly IUnityComponentSerializer[] serializers;
        /// <summary>
        /// Resolves "_node" indices to scene transforms in DeserializeAll and is also passed to
        /// several serializers.
        /// </summary>
        protected readonly IGLTFSceneImportContext importer;
        protected readonly IWorkLinkDeserializer deserializer;

        /// <summary>
        /// All three dependencies are required; each null throws ArgumentNullException before any
        /// serializer is built.
        /// </summary>
        public SerializeSceneComponents(IGLTFSceneImportContext importer, IWorkLinkDeserializer deserializer, ITargetTextureApplier targetTextureApplier)
        {
            if (targetTextureApplier == null)
                throw new System.ArgumentNullException(nameof(targetTextureApplier));

            this.importer = importer ?? throw new System.ArgumentNullException(nameof(importer));
            this.deserializer = deserializer ?? throw new System.ArgumentNullException(nameof(deserializer));

            // One sprite serializer is shared by both the image and the sprite-renderer sprite
            // adapters.
            SpriteSerializer spriteSerializer = new SpriteSerializer(importer, deserializer);
            SpriteComponentSerializer imageSpriteSerializer = new SpriteComponentSerializer(ImageAdapter.Create, spriteSerializer);

            // Order in this array is the order DeserializeAll processes types. Each type's JSON
            // key is its ComponentType's full name. SimpleSerializer entries with no names only
            // add the component and set nothing.
            serializers = new IUnityComponentSerializer[]
            {
                new SimpleSerializer<Light>(deserializer, this, "type", "color", "range", "spotAngle", "intensity", "bounceIntensity", "renderMode", "cullingMask", "shadows", "shadowStrength", "shadowResolution", "shadowBias", "shadowNormalBias", "shadowNearPlane"),
                new SimpleSerializer<MeshCollider>(deserializer, this, "isTrigger", "inflateMesh", "skinWidth"),
                new SimpleSerializer<BoxCollider>(deserializer, this, "isTrigger", "center", "size"),
                new SimpleSerializer<CapsuleCollider>(deserializer, this, "isTrigger", "center", "radius", "height", "direction"),
                new SimpleSerializer<SphereCollider>(deserializer, this, "isTrigger", "center", "radius"),
                new SimpleSerializer<AudioSource>(deserializer, this, "mute", "bypassEffects", "bypassReverbZones", "playOnAwake", "loop", "priority", "volume", "pitch", "panStereo", "spatialBlend", "reverbZoneMix", "dopplerLevel", "spread", "rolloffMode", "minDistance", "maxDistance"),
                new ParticleSystemSerializer(importer, deserializer),
                new SimpleSerializer<UnityEngine.Canvas>(deserializer, this,"renderMode", "sortingOrder"),
                new SimpleSerializer<CanvasScaler>(deserializer, this, "uiScaleMode", "referenceResolution", "screenMatchMode", "matchWidthOrHeight", "referencePixelsPerUnit"),
                new SimpleSerializer<GraphicRaycaster>(deserializer, this, "ignoreReversedGraphics", "blockingObjects"),
                new CanvasManagerSerializer(deserializer, this),
                new SimpleSerializer<Mask>(deserializer, this),
                new ScrollbarSerializer(importer, deserializer, this),
                new SimpleSerializer<ScrollRect>(deserializer, this, "horizontal", "vertical", "movementType", "elasticity", "inertia", "decelerationRate", "scrollSensitivity", "horizontalScrollbarVisibility", "verticalScrollbarVisibility", "content", "viewport", "horizontalScrollbar", "verticalScrollbar"),
                new SimpleSerializer<VerticalLayoutGroup>(deserializer, this, "spacing", "childAlignment", "childControlHeight", "childControlWidth", "childForceExpandHeight", "childForceExpandWidth", "padding"),
                new SimpleSerializer<HorizontalLayoutGroup>(deserializer, this, "spacing", "childAlignment", "childControlHeight", "childControlWidth", "childForceExpandHeight", "childForceExpandWidth", "padding"),
                new SimpleSerializer<ContentSizeFitter>(deserializer, this, "horizontalFit", "verticalFit"),
                new SimpleSerializer<CanvasGroup>(deserializer, this, "alpha", "interactable", "blocksRaycasts", "ignoreParentGroups"),
                new SimpleSerializer<InsetExpander>(deserializer, this, "Camera1Property", "Camera2Property", "Camera3Property", "ZoomedHeight", "DefaultHeight"), // must be before aspect ratio serializer
                new SimpleSerializer<AspectRatioMatcher>(deserializer, this),
                new SimpleSerializer<AspectRatioFitter>(deserializer, this,"aspectMode", "aspectRatio"),
                new SimpleSerializer<LayoutElement>(deserializer, this,"ignoreLayout", "minWidth", "minHeight", "preferredWidth", "preferredHeight", "flexibleWidth", "flexibleHeight"),
                new SimpleDeactivatedSerializer<StepType>(deserializer, this, nameof(StepType.Name)),
                new SimpleSerializer<Text>(deserializer, this, "text", "fontStyle", "fontSize", "supportRichText", "alignment", "alignByGeometry", "horizontalOverflow", "verticalOverflow", "resizeTextForBestFit", "resizeTextMaxSize", "resizeTextMinSize", "color", "raycastTarget", "font"),
                new ChecklistModuleSerializer(deserializer, this),
                new SimpleSerializer<NavigationTrigger>(deserializer, this, nameof(NavigationTrigger.StepID), "MaxTouchDistance"),
                new SimpleSerializer<ProjectLink>(deserializer, this, "ScenarioName", "CompanyName", "Offline"),
                new SimpleSerializer<VisabilityToggle>(deserializer, this, "Exclusive", "VisabilityTarget", "VisibilityToggleMode", "ActiveMaterial"),
                new CalloutVisabilityToggleSerializer(deserializer, this, importer),
                new TextMeshSerializer(importer, deserializer, this),
                new RawImageSerializer(importer, deserializer, this),
                new LineRendererSerializer(deserializer, this),
                new SimpleSerializer<Callout>(deserializer, this, "target", "Color", "Text"),
                new ImageSerializer(deserializer, this, imageSpriteSerializer),
                new SpriteRendererSerializer(deserializer, this, new SpriteComponentSerializer(SpriteRendererAdapter.Create, spriteSerializer)),
                new SimpleSerializer<SpriteSceneCache>(deserializer, this),
                new SimpleSerializer<TransformRecorder>(deserializer, this, "position", "rotation", "scale", "originalPivot", "adjustedPivot", "initialized"),
                new SimpleSerializer<RectTransformRecorder>(deserializer, this, "anchorMin", "anchorMax", "sizeDelta", "pivot", "anchoredPosition", "rotation", "scale", "color", "initialized"),
                new SimpleSerializer<Billboard>(deserializer, this, "BillboardOptions"),
                new ScopeAssetDeserializer(deserializer, this),
                new SimpleSerializer<VideoPlayer>(deserializer, this, "source", "playOnAwake", "waitForFirstFrame", "isLooping", "playbackSpeed", "renderMode", "audioOutputMode"),
                new SimpleSerializer<VideoCard>(deserializer, this, "FileName", "AspectRatio"),
                new ButtonSerializer(importer, deserializer, this),
                new SimpleSerializer<HideEmpty>(deserializer, this,"Watched"),
                new SimpleSerializer<Next>(deserializer, this),
                new SimpleSerializer<Previous>(deserializer, this),
                new SimpleSerializer<ErrorPanel>(deserializer, this, "message", "accept"),
                new SimpleSerializer<FlareLayer>(deserializer, this),
                new SimpleDeactivatedSerializer<AuthoringARCamera>(deserializer, this),
                new CameraSerializer(deserializer, this, targetTextureApplier), // outputTarget MUST be serialized before raycast materials
                new InsetCameraControllerSerializer(deserializer, this, targetTextureApplier),
                new SimpleSerializer<GhostArea>(deserializer, this),
                new SimpleSerializer<ExpandInsetOnClick>(deserializer, this),
                new SimpleSerializer<AudioBinding>(deserializer, this, "Property", "DefaultValue"),
                new SimpleSerializer<HyperLinkBinding>(deserializer, this, "Property", "DefaultValue"),
                new SimpleSerializer<ImageCameraBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<ImageSpriteBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<InsetURLBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<InsetVideoBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<LayoutHeightBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<LinkBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<StopWatch3DBinding>(deserializer, this,"Property", "DefaultValue", "StartingHours", "StartingMinutes", "StartingSeconds"),
                new SimpleSerializer<Text3DBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<TextBinding>(deserializer, this,"Property", "DefaultValue"),
                new SimpleSerializer<TrackingImageBinding>(deserializer, this,"Property", "DefaultValue"),
                new ScopeImageTrackableSerializer(deserializer, this),
                new ScopeObjectTrackableSerializer(deserializer, this),
                new VoiceControlNodeSerializer<VoiceControlButton>(deserializer, this),
                new VoiceControlNodeSerializer<VoiceControlInset>(deserializer, this),
                new SimpleSerializer<InsetTypeBinding>(deserializer, this, "Property", "DefaultValue", nameof(InsetTypeBinding.VideoInset), nameof(InsetTypeBinding.ImageInset), nameof(InsetTypeBinding.CameraInset), nameof(InsetTypeBinding.URLInset), nameof(InsetTypeBinding.AudioInset)),
                new SimpleSerializer<FinishProcedureBinding>(deserializer, this,"Property", "DefaultValue" ,"errorPanel" ),
                new GuidComponentSerializer(deserializer),
            };
        }

        /// <summary>
        /// Some serializers can't be setup until after the whole scene has been loaded. This lets us override those before it all occurs.
        /// Good examples of this are render texture targets that have to wait till the camera they render from is loaded.
        /// </summary>
        /// <typeparam name="T">The serializer to override</typeparam>
        /// <param name="withSerializer">The correct serializer to replace the current one with</param>
        public void OverrideSerializer<T>(IUnityComponentSerializer withSerializer) where T : UnityEngine.Component
        {
            // Only the first serializer with a matching ComponentType is replaced, keeping its
            // position in the deserialization order.
            Type overrideType = typeof(T);
            int index = Array.FindIndex(serializers, c => c.ComponentType.Equals(overrideType));
            if (index >= 0)
            {
                serializers[index] = withSerializer;
            }
            else
            {
                // Overriding a type that has no serializer is an error rather than a no-op.
                throw new System.InvalidOperationException($"[SerializeSceneComponents]:OverrideSerializer could not find serializer with type{overrideType}");
            }
        }

        /// <summary>
        /// Starts the deserialization process. Creates a generator of work.
        /// </summary>
        /// <param name="allComponents">All components in the scene.</param>
        /// <returns></returns>
        public IEnumerable<DeserializationProgress> DeserializeAll(JObject allComponents)
        {

            // Real time, so the timed yields below are unaffected by time scale.
            float lastYieldTime = Time.realtimeSinceStartup;
            // Counts every component entry in advance for the progress fraction. Example: 3 Light
            // entries and 1 Text entry give 4, so progress after the second item is 0.5.
            int totalItemsToDeserialize = serializers.Sum(x =>
            {
                JToken tokenForType = allComponents[x.ComponentType.ToString()];
                // Types absent from the JSON, or mapped to null, contribute nothing and are
                // skipped below.
                if (tokenForType == null || tokenForType.Type == JTokenType.Null)
                    return 0;

                return tokenForType.Value<JArray>().Count();
            });
            int count = 0;
            for (int i = 0; i < serializers.Length; i++)
            {
                var serializer = serializers[i];
                JToken token = allComponents[serializer.ComponentType.ToString()];
                if (token != null && token.Type != JTokenType.Null)
                {
                    JArray JArrayOfAllComponentsOfType = token.Value<JArray>();
                    int componentCountForType = JArrayOfAllComponentsOfType.Count;
                    // Nodes already given a component of this type in this array, so repeated
                    // entries for one node each get their own instance.
                    List<int> nodesWithComponentAlreadyAdded = new List<int>();
                    for (int j = 0; j < componentCountForType; j++)
                    {
                        ++count;
                        var componentForNode = JArrayOfAllComponentsOfType[j];
                        // Every entry must carry "_node"; it indexes the importer's transforms.
                        int node = componentForNode["_node"].ToObject<int>();
                        GameObject go = importer.GetTransformForIndex(node).gameObject;
                        var component = go.GetComponent(serializer.ComponentType);

                        // The first entry for a node reuses an existing component; later entries
                        // for the same node always add a new one.
                        if (component == null || nodesWithComponentAlreadyAdded.Contains(node))
                        {
                            component = go.AddComponent(serializer.ComponentType);
                        }

                        // AddComponent can return null, for example for a type that cannot be
                        // added; such entries are logged and skipped. They still count toward
                        // progress.
                        if (component == null)
                        {
                            Debug.LogErrorFormat("Failed to deserialize component of type {0}, on node {1}, with name {2}", serializer.ComponentType.ToString(), node.ToString(), go.name);
                            continue;
                        }

                        ScopeBundleErrorMessage error = null;
                        // The task is started here and polled below, not awaited, because this
                        // method is an iterator.
                        var deserializeTask = serializer.DeserializeAsync(component, (JObject)componentForNode);

                        //We want to distribute the serialization across multiple frames. 
                        float progressPercentage = count / (float)totalItemsToDeserialize;
                        var deserializeProgess = new DeserializationProgress { Progress = progressPercentage };
                        // Yields the same progress object every time the caller resumes until the
                        // task finishes. The caller must keep enumerating, or the loop never ends.
                        while (deserializeTask.IsCompleted == false)
                        {
                            yield return deserializeProgess;
                        }

                        if (deserializeTask.IsFaulted)
                        {
                            // Flatten unwraps nested AggregateExceptions so the message comes from
                            // the underlying failure.
                            error = new ScopeBundleErrorMessage(deserializeTask.Exception.Flatten().Message, deserializeTask.Exception);
                        }

                        // Report errors to the progress handler
                        if (error != null)
                        {
                            // The error is yielded and the loop continues with the next component,
                            // so one failure does not stop the scene.
                            yield return new DeserializationProgress
                            {
                                Error = error,
                            };
                        }

                        float frameTime = Time.realtimeSinceStartup;
                        // Even with synchronous serializers, this yields at least every
                        // YIELD_PERIOD of real time so long loads still give up frames.
                        if (frameTime - lastYieldTime > YIELD_PERIOD)
                        {
                            lastYieldTime = frameTime;

                            // This loop yields DeserializeProgress 
                            // to pause each frame there's time left.
                            yield return deserializeProgess;
                        }

                        // Recorded only after a component was handled; skipped null components do
                        // not mark the node.
                        nodesWithComponentAlreadyAdded.Add(node);

                        // Reset
                        error = null;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy query over the array, so it reflects overrides made after it is called once it is
        /// enumerated.
        /// </summary>
        public IEnumerable<Type> GetSupportedTypes()
        {
            return serializers.Select(x => x.ComponentType);
        }

        /// <summary>
        /// T selects the reflected members, while component is the instance written to. Fields are
        /// set before properties, and each value is awaited in turn.
        /// </summary>
        public async Task DeserializeComponentFieldsAndProps<T>(JObject json, Component component, params string[] names) where T : Component
        {
            var fieldsAndProps = new FieldsAndProps(typeof(T), names);
            await DeserializeFields<T>(json, component, fieldsAndProps.fields);
            await DeserializeProperties<T>(json, component, fieldsAndProps.props);
        }

        private async Task DeserializeFields<T>(JObject json, Component component, IEnumerable<FieldInfo> fields)
        {
            foreach (var field in fields)
            {
                JToken jToken;
                // Names missing from the JSON leave the member's current value unchanged.
                if (json.TryGetValue(field.Name, out jToken))
                {
                    // The declared field type selects the conversion the shared deserializer
                    // applies.
                    var value = await deserializer.DeserializeJTokenToObject(field.FieldType, jToken);
                    field.SetValue(component, value);
                }
            }
        }

        private async Task DeserializeProperties<T>(JObject json, Component component, IEnumerable<PropertyInfo> props)
        {
            foreach (var prop in props)
            {
                JToken jToken;
                if (json.TryGetValue(prop.Name, out jToken))
                {
                    var value = await deserializer.DeserializeJTokenToObject(prop.PropertyType, jToken);
                    // Setting a property runs its setter, unlike the field path.
                    prop.SetValue(component, value);
                }
            }
        }
    }

    /// <summary>
    /// Helper serializer for objects that need to be disabled to prevent their Unity-provided life-style methods from running (eg. OnDisable(), Update(), OnEnable() etc)
    /// </summary>
    /// <typeparam name="T">The type of the Deactivator</typeparam>
    public class SimpleDeactivatedSerializer<T> : SimpleSerializer<T> where T : UnityEngine.Component
    {
        /// <summary>
        /// The entries that use this class are StepType and AuthoringARCamera.
        /// </summary>
        public SimpleDeactivatedSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, params string[] serializeFields)
        :base(deserializer, unitySceneSerializer, serializeFields)
        {
        }
        public override async Task DeserializeAsync(T component, JObject json)
        {
            // The whole GameObject, not just the component, is deactivated before loading. This
            // class never reactivates it.
            component.gameObject.SetActive(false);
            await base.DeserializeAsync(component, json);
        }
    }

    /// <summary>
    /// A Simple Serializer allows one to pass a set of strings to serialize. These strings will be extracted as fields and properties
    /// and then probed for against the json being deserialized. If either is found it attempts to serialize and assign that object
    /// to the value in json.
    /// </summary>
    /// <typeparam name="T">The type of the class you want to serialize</typeparam>
    public class SimpleSerializer<T> : BaseSerializer<T>
        where T : Component
    {
        /// <summary>
        /// The scene serializer that owns the reflection cache; every field and property assignment
        /// is delegated to it.
        /// </summary>
        private readonly IUnitySceneSerializer unitySceneSerializer;
        /// <summary>
        /// Member names to restore; an empty list makes deserialization a no-op.
        /// </summary>
        private readonly string[] serializeFields;

        public SimpleSerializer(IWorkLinkDeserializer deserializer, IUnitySceneSerializer unitySceneSerializer, params string[] serializeFields)
        :base(deserializer)
        {
            this.unitySceneSerializer = unitySceneSerializer ?? throw new ArgumentNullException(nameof(unitySceneSerializer));
            this.serializeFields = serializeFields;
        }

        /// <summary>
        /// Deserializes the component values in json.
        /// </summary>
        /// <param name="component">The component to be deserialized</param>
        /// <param name="json">The json containing the serialized form of the component.</param>
        /// <returns></returns>
        public override async Task DeserializeAsync(T component, JObject json)
        {
            await unitySceneSerializer.DeserializeComponentFieldsAndProps<T>(json, component, serializeFields);
        }
    }
}
