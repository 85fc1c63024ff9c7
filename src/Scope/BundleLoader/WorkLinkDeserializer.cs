/*
 * Converts JSON tokens into objects of a requested type by testing the type against a fixed
 * sequence of cases: Unity object references stored as integer indices into the glTF import,
 * registered custom serializers, primitives, enums, arrays and lists, string-keyed dictionaries,
 * serializable dictionaries, and finally classes created by reflection whose selected members are
 * filled recursively. Each public call builds a fresh ImportContext that records every
 * reflectively created object. Once the whole tree is built, those objects receive their
 * post-deserialization callbacks in creation order. Per-type member lists are cached in
 * dictionaries kept for the deserializer's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Scope.Publishing;

namespace Scope.BundleLoader
{
    public class WorkLinkDeserializer : WorkLinkSerializationContext, IWorkLinkDeserializer
    {
        /// <summary>
        /// Resolves integer indices to transforms, materials and textures during deserialization.
        /// </summary>
        private readonly IGLTFSceneImportContext importer;
        /// <summary>
        /// Handed to every created object that implements the highlight-sphere injector interface.
        /// </summary>
        private readonly IHighlightSphereEffectService highlightSphereEffectService;

        public WorkLinkDeserializer(IGLTFSceneImportContext importer, IHighlightSphereEffectService highlightSphereEffectService)
        {
            if (ReferenceEquals(importer, null)) { throw new ArgumentNullException(nameof(importer)); }
            if (ReferenceEquals(highlightSphereEffectService, null)) { throw new ArgumentNullException(nameof(highlightSphereEffectService)); }

            this.importer = importer;
            this.highlightSphereEffectService = highlightSphereEffectService;
        }

        /// <summary>
        /// The result stays default(T) when the token is null or JSON null, because the wrapper
        /// ignores null results: DeserializeJTokenToObject&lt;int&gt;(null) returns 0.
        /// </summary>
        public async Task<T> DeserializeJTokenToObject<T>(JToken jtoken)
        {
            T result = default(T);
            await DeserializeJTokenToObject<T>(typeof(T), jtoken, x => result = x);
            return result;
        }

        public async Task DeserializeJTokenToObject<T>(JToken jtoken, Action<T> withResult)
        {
            await DeserializeJTokenToObject<T>(typeof(T), jtoken, withResult);
        }

        /// <summary>
        /// A C# null token returns a zeroed value type, such as 0 for int, or null for reference
        /// types, without building a context; other tokens go through the full path with T as
        /// object.
        /// </summary>
        public async Task<object> DeserializeJTokenToObject(Type type, JToken jtoken)
        {
            if (jtoken == null)
            {
                if (type.GetTypeInfo().IsValueType)
                    return Activator.CreateInstance(type);
                else
                    return null;
            }

            object instance = null;
            await DeserializeJTokenToObject<object>(type, jtoken, x => instance = x);
            return instance;
        }

        //generic wrapper around the real deserialization function
        private async Task DeserializeJTokenToObject<T>(Type type, JToken jtoken, Action<T> withResult)
        {
            // typeLookup is the assembly of the requested top-level type; every _type name in the
            // tree, however deeply nested, is resolved in that assembly.
            ImportContext<T> context = new ImportContext<T> {
                topLevelObject = default(T),
                typeLookup = type.GetTypeInfo().Assembly,
                importer = importer,
                deserializedItems = new List<object>()
            };
            T instance = default(T);

            // Null results leave instance at default(T); non-null results are cast to T, which
            // unboxes value types and throws if the runtime type does not match.
            await DeserializeJTokenToObject<T>(context, jtoken, type, x => { if (x != null) instance = (T)x; });

            // deserializedItems is in post-order because an object is added only after its members
            // finish: for Outer holding Inner, Inner is handled first. Only objects created by
            // reflection appear here; primitives, collections, Unity references and custom
            // serializer results do not.
            foreach (object obj in context.deserializedItems)
            {
                // The callback argument is default(T) when no created object was assignable to T.
                if (obj is IWorkLinkPublishBehaviour<T> publishableObj)
                {
                    // topLevelObject holds the last finished instance assignable to T: the outermost
                    // one when the top level is a class, because it finishes after its children.
                    publishableObj.AfterWorkLinkDeserialize(context.topLevelObject);
                }
                if(obj is ICreate1HighlightSphereEffectServiceDependencyInjector injector)
                {
                    injector.Inject(highlightSphereEffectService);
                }
                // Members were assigned by reflection, so this callback runs explicitly, after the
                // object and everything nested in it are populated.
                if (obj is ISerializationCallbackReceiver serializationCallbackReceiver)
                {
                    serializationCallbackReceiver.OnAfterDeserialize();
                }
            }
            // The result is delivered only after every callback above has run.
            withResult.Invoke(instance);
        }

        /// <summary>
        /// Core recursive dispatch; the first matching case wins, so a type handled by an earlier
        /// branch, such as a Unity Component, never reaches custom serializers or reflection.
        /// </summary>
        private async Task DeserializeJTokenToObject<T>(ImportContext<T> context, JToken jtoken, Type type, Action<object> withResult)
        {
            
            //null check
            if (jtoken == null || jtoken.Type == JTokenType.Null || jtoken.Type == JTokenType.Undefined)
            {
                // Missing, JSON null and undefined tokens all produce null, and callers keep their
                // own default for it.
                withResult.Invoke(null);
                return;
            }

            //Custom serializers
            if (type.GetTypeInfo().IsSubclassOf(typeof(UnityEngine.Component)) ||
                type == typeof(UnityEngine.GameObject) ||
                type == typeof(UnityEngine.Material) ||
                (type == typeof(UnityEngine.Texture) && jtoken.Type != JTokenType.Null))
            {
                // Unity objects are encoded as integer indices into the imported scene rather than
                // as nested JSON.
                var instance = await this.DeserializeUnityEngineObjectReference(context, jtoken, type);
                withResult.Invoke(instance);
                return;
            }
            if (CUSTOM_SERIALIZERS.Any(p => p.SerializeType == type))
            {
                // Matching is by exact type, so a subclass of a registered type skips this branch;
                // when several entries match, the first in CUSTOM_SERIALIZERS is used.
                var customSerializer = CUSTOM_SERIALIZERS.First(p => p.SerializeType == type);
                withResult.Invoke(await customSerializer.DeserializeAsync(jtoken, context.importer, this));
                return;
            }

            //handle primitives
            if (type.GetTypeInfo().IsPrimitive || type == typeof(string))
            {
                // Only bool, int, float and string produce values; another primitive such as
                // double or long ends in the exception from DeserializePrimitive.
                withResult.Invoke(DeserializePrimitive(jtoken, type));
                return;
            }
            //handle enums
            if (type.GetTypeInfo().IsEnum)
            {
                // Enums are read as their integer value: 2 becomes the member whose underlying
                // value is 2, or an unnamed value of the enum if none has it.
                withResult.Invoke(Enum.ToObject(type, jtoken.Value<int>()));
                return;
            }

            //handle collections
            if (typeof(IList).IsAssignableFrom(type))
            {
                // Arrays and List<T> are built here; any other IList type throws in
                // DeserializeList.
                await DeserializeList(context, jtoken, type, withResult);
                return;
            }

            //handle Dictionaries
            if (type.GetTypeInfo().IsGenericType &&
                type.GetGenericTypeDefinition() == typeof(Dictionary<,>) &&
                type.GetGenericArguments()[0] == typeof(string))
            {
                // Only Dictionary<string, V> itself matches; other key types or dictionary classes
                // fall through.
                await DeserializeGenericDictionary(context, jtoken, type, withResult);
                return;
            }

            //handle serializable dictionaries
            if (typeof(ISerializableDictionary).IsAssignableFrom(type))
            {
                await DeserializeSerializableDictionary(context, jtoken, type, withResult);
                return;
            }

            Type actualType = type;

            //support polymorphic classes
            if (jtoken is JObject && jtoken["_type"] != null)
            {
                // The _type name is combined with the top-level assembly name: "Scope.Foo" becomes
                // "Scope.Foo, " plus that assembly's full name, so polymorphic types in other
                // assemblies are not found and throw.
                string typeQuery = jtoken["_type"].Value<string>() + ", " + context.typeLookup.FullName;
                actualType = Type.GetType(typeQuery);
                if (actualType == null)
                {
                    throw new WorkLinkSerializationException("Could not find type to deserialize polymorphic object: " + typeQuery);
                }
            }

            // Activator.CreateInstance needs a parameterless constructor on the chosen type.
            object result = Activator.CreateInstance(actualType);
            await RecursiveSetProperties(context, actualType, jtoken, result);
            if (result is T)
            {
                T asT = (T)result;
                context.topLevelObject = asT;
            }

            // Recorded after its members are filled, which produces the post-order used by the
            // callback loop.
            context.deserializedItems.Add(result);

            withResult.Invoke(result);
        }

        /// <summary>
        /// Reads an integer index and resolves it by type. GameObject and Component requests both
        /// receive the node's Transform, which is then turned into its GameObject or into
        /// GetComponent(type), null when the node lacks that component.
        /// </summary>
        private async Task<object> DeserializeUnityEngineObjectReference<T>(ImportContext<T> context, JToken jtoken, Type type)
        {
            if (jtoken.Type != JTokenType.Integer)
            {
                throw new WorkLinkSerializationException("Expected a JSON integer or null when deserializing a UnityEngine object reference, but recieved a token of type " + jtoken.Type.ToString() + " for c# type " + type.ToString());
            }
            object obj = await this.GetObjectReferenceByType<T>(context, type, jtoken.Value<int>());

            if (obj == null)
            {
                throw new WorkLinkSerializationException("UnityEngine object reference referred to an index outside the bounds of the array for c# type " + type.ToString());
            }
            if (type == typeof(UnityEngine.GameObject))
            {
                return (obj as UnityEngine.Transform).gameObject;
            }
            if (type.GetTypeInfo().IsSubclassOf(typeof(UnityEngine.Component)))
            {
                return (obj as UnityEngine.Transform).GetComponent(type);
            }
            return obj;
        }

        /// <summary>
        /// Both arrays and lists first collect the elements as object[]; a typed array is then
        /// filled by Array.Copy, which throws when an element cannot be stored in the element type.
        /// </summary>
        private async Task DeserializeList<T>(ImportContext<T> context, JToken jtoken, Type type, Action<object> withResult)
        {
            if (jtoken.Type != JTokenType.Array)
                throw new WorkLinkSerializationException("Expected JSON array when deserializing IList type.");

            if (type.IsArray)
            {
                object[] untypedArray = null;
                await DeserializeJArray(
                    context,
                    jtoken as JArray,
                    type.GetElementType(),
                    x => untypedArray = x);

                Array typedArray = Array.CreateInstance(type.GetElementType(), untypedArray.Length);
                Array.Copy(untypedArray, typedArray, untypedArray.Length);
                withResult.Invoke(typedArray);
            }
            else if (type.GetTypeInfo().IsGenericType &&
                    type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];

                object[] untypedArray = null;
                await DeserializeJArray(
                    context,
                    jtoken as JArray,
                    elementType, 
                    x => untypedArray = x);
                // The List<T> is created by reflection and filled through the non-generic
                // IList.Add, in JSON order.
                IList resultList = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(new[] { elementType }));
                foreach (object o in untypedArray)
                    resultList.Add(o);
                withResult.Invoke(resultList);
            }
            else
            {
                throw new WorkLinkSerializationException("Cannot deserialize JSON array to a type other than T[] or List<T>");
            }
        }

        /// <summary>
        /// The token must be a JSON object; each property name becomes a key and each value is
        /// deserialized as the dictionary's value type, so {"a":1} into
        /// Dictionary&lt;string,int&gt; gives a mapped to 1.
        /// </summary>
        private async Task DeserializeGenericDictionary<T>(ImportContext<T> context, JToken jtoken, Type type, Action<object> withResult)
        {
            IDictionary dictInstance = (IDictionary)Activator.CreateInstance(type);
            Type entryType = type.GetGenericArguments()[1];
            foreach (KeyValuePair<string, JToken> entry in jtoken as JObject)
            {
                object entryValue = null;
                await DeserializeJTokenToObject<T>(context, entry.Value, entryType, x => entryValue = x);
                dictInstance.Add(entry.Key, entryValue);
            }
            withResult.Invoke(dictInstance);
        }

        /// <summary>
        /// Values are deserialized as the type reported by the new instance's GetValueType,
        /// gathered into a plain string-keyed dictionary, then handed to
        /// PopulateFromSimpleDictionary in one call.
        /// </summary>
        private async Task DeserializeSerializableDictionary<T>(ImportContext<T> context, JToken jtoken, Type type, Action<object> withResult)
        {
            Dictionary<string, object> simpleDict = new Dictionary<string, object>();
            ISerializableDictionary resultInstance = (ISerializableDictionary)Activator.CreateInstance(type);

            foreach (KeyValuePair<string, JToken> entry in jtoken as JObject)
            {
                object entryValue = null;
                await DeserializeJTokenToObject<T>(context, entry.Value, resultInstance.GetValueType(), x => entryValue = x);
                simpleDict.Add(entry.Key, entryValue);
            }
            resultInstance.PopulateFromSimpleDictionary(simpleDict);
            withResult.Invoke(resultInstance);
        }

        /// <summary>
        /// Chooses a conversion by JSON token type and then by target type; combinations without a
        /// case leave resolvedInstance null and throw, such as the string "5" for int or the
        /// integer 1 for bool.
        /// </summary>
        private object DeserializePrimitive(JToken jtoken, Type type)
        {
            object resolvedInstance = null;

            //special case - boolean could come from any type of primitive in JSON
            if (jtoken.Type == JTokenType.Boolean && type == typeof(bool))
            {
                resolvedInstance = jtoken.Value<bool>();
            }
            //deserialize string value (string, float nan)
            else if (jtoken.Type == JTokenType.String)
            {
                resolvedInstance = DeserializeString(jtoken, type);
            }
            //deserialize float value
            else if (jtoken.Type == JTokenType.Float)
            {
                resolvedInstance = DeserializeFloat(jtoken, type);
            }
            //deserialize integer value
            else if (jtoken.Type == JTokenType.Integer)
            {
                resolvedInstance = DeserializeInteger(jtoken, type);
            }

            if (resolvedInstance == null)
            {
                throw new WorkLinkSerializationException("Expected primitive type " + type.ToString() + ", but found " + jtoken.Type.ToString());
            }

            return resolvedInstance;
        }

        /// <summary>
        /// Material and Texture are fetched asynchronously; GameObject and Component share the
        /// synchronous transform lookup; any other type returns null, which the caller reports as
        /// an error.
        /// </summary>
        private async Task<object> GetObjectReferenceByType<T>(ImportContext<T> context, Type type, int nodeIndex)
        {
            if (type == typeof(UnityEngine.GameObject))
            {
                return context.importer.GetTransformForIndex(nodeIndex);
            }
            if (type == typeof(UnityEngine.Material))
            {
                return await context.importer.GetMaterialForIndexAsync(nodeIndex);
            }
            if (type == typeof(UnityEngine.Texture))
            {
                return await context.importer.GetTextureForIndexAsync(nodeIndex);
            }
            if (type.GetTypeInfo().IsSubclassOf(typeof(UnityEngine.Component)))
            {
                return context.importer.GetTransformForIndex(nodeIndex);
            }
            return null;
        }

        /// <summary>
        /// Caches the selected properties and fields per type, so the attribute filtering runs once
        /// per type for the lifetime of this deserializer.
        /// </summary>
        private readonly Dictionary<Type, PropertyInfo[]> RecursiveSetPropertiesTypePropertyInfoMap = new Dictionary<Type, PropertyInfo[]>();
        private readonly Dictionary<Type, FieldInfo[]> RecursiveSetPropertiesTypeFieldInfoMap = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Fills only members declared on type itself. Base-class members are filled when the JSON
        /// carries a _base object, which repeats this step for the base type on the same instance:
        /// Derived : Base reads {"x":1,"_base":{"y":2}}.
        /// </summary>
        private async Task RecursiveSetProperties<T>(ImportContext<T> context, Type type, JToken jtoken, object instance)
        {
            if(!RecursiveSetPropertiesTypePropertyInfoMap.TryGetValue(type, out var typeProps))
            {
                var allDataMembersAttr = GetEffectiveSerializeAllAttribue(type);
                // A property is selected when it has WorkLinkPublishAttribute, or when the
                // effective serialize-all attribute allows all properties, or public ones with
                // both a public getter and a public setter.
                typeProps = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic |
                                                    BindingFlags.Instance | BindingFlags.DeclaredOnly)
                                    .Where(x => {
                                        if (x.IsDefined(typeof(WorkLinkPublishAttribute), false))
                                        {
                                            return true;
                                        }
                                        else if (allDataMembersAttr != null)
                                        {
                                            if(allDataMembersAttr.PropertiesAccessLevel == SerializationAccessLevel.All)
                                            {
                                                return true;
                                            }
                                            if (allDataMembersAttr.PropertiesAccessLevel == SerializationAccessLevel.PublicOnly)
                                            {
                                                var setMethod = x.GetSetMethod();
                                                var getMethod = x.GetGetMethod();
                                                if (setMethod != null && setMethod.IsPublic && getMethod != null && getMethod.IsPublic)
                                                {
                                                    return true;
                                                }
                                            }
                                        }

                                        return false;
                                    }).ToArray();
                RecursiveSetPropertiesTypePropertyInfoMap.Add(type, typeProps);
            }
            for (int i = 0; i < typeProps.Length; i++)
            {
                PropertyInfo prop = typeProps[i];
                // Every selected property must be present in the JSON, even if its value is null;
                // a missing key throws.
                if (jtoken[prop.Name] == null)
                {
                    throw new WorkLinkSerializationException("WorkLinkPublish property '" + prop.Name + "' missing in JSON for object type " + type.ToString());
                }
                object propValue = null;
                // Deserialized with the declared property type, so a nested subclass needs its own
                // _type entry.
                await DeserializeJTokenToObject(context, jtoken[prop.Name], prop.PropertyType, x => propValue = x);
                prop.SetValue(instance, propValue, null);
            }

            if(!RecursiveSetPropertiesTypeFieldInfoMap.TryGetValue(type, out var typeFields))
            {
                var allDataMembersAttr = GetEffectiveSerializeAllAttribue(type);
                // Fields follow the same rule as properties, except that PublicOnly needs only a
                // public field.
                typeFields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic |
                                                    BindingFlags.Instance | BindingFlags.DeclaredOnly)
                                    .Where(x => {
                                        if (x.IsDefined(typeof(WorkLinkPublishAttribute), false))
                                        {
                                            return true;
                                        }
                                        else if (allDataMembersAttr != null)
                                        {
                                            if (allDataMembersAttr.FieldsAccessLevel == SerializationAccessLevel.All)
                                            {
                                                return true;
                                            }
                                            if (allDataMembersAttr.FieldsAccessLevel == SerializationAccessLevel.PublicOnly &&
                                                x.IsPublic)
                                            {
                                                return true;
                                            }
                                        }
                                        return false;
                                    }).ToArray();
                RecursiveSetPropertiesTypeFieldInfoMap.Add(type, typeFields);
            }
            for (int i = 0; i < typeFields.Length; i++)
            {
                FieldInfo field = typeFields[i];
                // As with properties, a missing field key throws.
                if (jtoken[field.Name] == null)
                {
                    throw new WorkLinkSerializationException("WorkLinkPublish field '" + field.Name + "' missing in JSON for object type " + type.ToString());
                }
                object fieldValue = null;
                await DeserializeJTokenToObject(context, jtoken[field.Name], field.FieldType, x => fieldValue = x);
                field.SetValue(instance, fieldValue);
            }

            //recurse to set base class properties if requested
            if (jtoken["_base"] != null)
            {
                await RecursiveSetProperties(context, type.GetTypeInfo().BaseType, jtoken["_base"], instance);
            }
        }

        private async Task DeserializeJArray<T>(
            ImportContext<T> context,
            JArray jarray,
            Type elementType,
            Action<object[]> withResult)
        {
            object[] untypedArray = new object[jarray.Count];
            for (int i = 0; i < jarray.Count; i++)
            {
                // The loop awaits each element before advancing, so i is unchanged when the
                // callback writes this element's slot.
                await DeserializeJTokenToObject(context, jarray[i], elementType, x => untypedArray[i] = x);
            }
            withResult.Invoke(untypedArray);
        }

        /// <summary>
        /// A JSON float becomes a float, or the nearest int via Mathf.RoundToInt, so 2.7 gives 3;
        /// other targets return null.
        /// </summary>
        private object DeserializeFloat(JToken jtoken, Type type)
        {
            if (type == typeof(float))
                return jtoken.Value<float>();
            if (type == typeof(int))
                return Mathf.RoundToInt(jtoken.Value<float>());
            return null;
        }

        /// <summary>
        /// Strings map to string, and only the exact text NaN maps to float.NaN; "nan" or "1.5" for
        /// a float returns null.
        /// </summary>
        private static object DeserializeString(JToken jtoken, Type type)
        {
            if(type == typeof(string))
                return jtoken.Value<string>();
            if (type == typeof(float) && jtoken.Value<string>() == "NaN")
                return float.NaN;
            return null;
        }

        /// <summary>
        /// An integer token becomes an int or is widened to float, so 3 gives 3f; other targets
        /// return null.
        /// </summary>
        private static object DeserializeInteger(JToken jtoken, Type type)
        {
            if (type == typeof(int))
                return jtoken.Value<int>();
            if (type == typeof(float))
                return (float)(jtoken.Value<int>());
            return null;
        }

        /// <summary>
        /// Per-call state shared by every recursive step of one top-level deserialization.
        /// </summary>
        private class ImportContext<T>
        {
            /// <summary>
            /// Overwritten by each created object assignable to T, so it ends as the last one
            /// finished.
            /// </summary>
            public T topLevelObject;
            public Assembly typeLookup;
            public IGLTFSceneImportContext importer;
            /// <summary>
            /// Reflectively created objects in completion order, consumed by the callback loop.
            /// </summary>
            public List<object> deserializedItems;
        }
    }
}
