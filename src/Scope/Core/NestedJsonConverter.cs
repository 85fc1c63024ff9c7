using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System;
using System.Reflection;

namespace Scope.Core
{
    /// <summary>
    /// An attribute which can be applied to a class to describe what it's root node is in json.
    /// </summary>
    public class NestedJsonRootNodeAttribute : Attribute
    {
        /// <summary>
        /// The current name of the root node.
        /// </summary>
        public string Root { get; set; }

        /// <summary>
        /// A constructor allowing you to set up your root node.
        /// </summary>
        /// <param name="root">The location of the root json.</param>
        public NestedJsonRootNodeAttribute(string root)
        {
            Root = root;
        }
    }

    /// <summary>
    /// An extension to anything that is having <see cref="JsonPropertyAttribute"/> which will flatten the linking between <see cref="JsonPropertyAttribute"/> as long as named correctly
    /// </summary>
    /// <typeparam name="T">The clas where the <see cref="JsonPropertyAttribute"/> are applied as instance properties.</typeparam>
    public class NestedJsonConverter<T> : JsonConverter where T : new()
    {
        /// <summary>
        /// Separates path segments. A JsonProperty name of "user/name" reads
        /// jObject["user"]["name"].
        /// </summary>
        public const char DELIMITER = '/';

        /// <summary>
        /// Lets us know if we can convert from json to the type that this converter is meant for.
        /// </summary>
        /// <param name="objectType">The json/object type that we are trying to convert to.</param>
        /// <returns>True if we can convert from json.</returns>
        public override bool CanConvert(Type objectType)
        {
            // Only the exact type T matches; subclasses of T are not handled by this converter.
            return objectType == typeof(T);
        }

        /// <summary>
        /// Reads the json in <paramref name="reader"/> and converts it, into an object of type <typeparamref name="T"/>
        /// </summary>
        /// <param name="reader">The reader that holds our json</param>
        /// <param name="objectType">The type of object that we are converting to.</param>
        /// <param name="existingValue">Any value that exists when we start converting.</param>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            T target = new T();

            JObject jObject = JObject.Load(reader);

            // Looks only on the runtime type itself; the root attribute is not inherited.
            NestedJsonRootNodeAttribute rootNode = (NestedJsonRootNodeAttribute)target.GetType().GetCustomAttributes(false).OfType<NestedJsonRootNodeAttribute>().FirstOrDefault();

            // DeclaredOnly means public properties inherited from a base class are never filled.
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.Instance))
            {
                object attribute = property.GetCustomAttributes(false).FirstOrDefault(candidate =>
                {
                    return candidate is JsonPropertyAttribute;
                });

                string desiredPropertyName = attribute != null ? ((JsonPropertyAttribute)attribute).PropertyName : property.Name;
                
                if(rootNode != null)
                {
                    // With Root "data" and property name "id", the path becomes "data/id".
                    desiredPropertyName = $"{rootNode.Root}{DELIMITER}{desiredPropertyName}";
                }

                if (String.IsNullOrEmpty(desiredPropertyName))
                {
                    UnityEngine.Debug.Log($"Property name was null for {desiredPropertyName}");
                }
                else
                {
                    string[] layers = desiredPropertyName.Split(DELIMITER);
                    
                    object value = null;

                    JToken responseObject = null;
                    
                    for (int layerIndex = 0; layerIndex < layers.Length; layerIndex++)
                    {
                        string layerName = layers[layerIndex];
                        bool isLast = layerIndex == layers.Length - 1;

                        try
                        {
                            // Lookups ignore case. Descending into a value or array throws
                            // InvalidCastException, which ends the walk.
                            responseObject = (responseObject == null) ? jObject.GetValue(layerName, StringComparison.OrdinalIgnoreCase) : ((JObject)responseObject).GetValue(layerName, StringComparison.OrdinalIgnoreCase);
                        }
                        catch (InvalidCastException)
                        {
                            break;
                        }

                        if (responseObject == null)
                        {
                            // When the segment is missing, the walk stops. If no value was found,
                            // the property keeps what new T() gave it.
                            break;
                        }

                        // Intermediate objects are only walked through; an object is converted
                        // only at the last segment.
                        if (responseObject is JValue || responseObject is JArray || ( responseObject is JObject && isLast) )
                        {
                            try
                            {
                                value = responseObject.ToObject(property.PropertyType, serializer);
                            }
                            catch (Exception e) when (e is InvalidCastException || e is JsonException || e is FormatException || e is OverflowException)
                            {
                                // On a failed conversion the property type's default is used: null for
                                // reference types (left unset below) or zero for value types.
                                value = GetDefault(property.PropertyType);
                            }
                        }
                    }

                    // Null results are never written, so a JSON null or a missing path keeps the
                    // constructor's value.
                    if(value != null)
                    {
                        property.SetValue(target, value);
                    }
                }
            }

            return target;
        }
        /// <summary>
        /// Returns null for null, void or reference types, and a fresh default for public value
        /// types. Throws for open generic or non-public value types.
        /// </summary>
        public static object GetDefault(Type type)
        {
            // Validate parameters.
            if (type == null || (!type.IsValueType) || type == typeof(void))
            {
                // Reference type or void; they both have null value.
                return null;
            }
            if (type.ContainsGenericParameters)
            {
                throw new ArgumentException(
                    "{" + MethodBase.GetCurrentMethod() + "} Error:\n\n" +
                    "The supplied value type <" + type + "> " +
                    "contains generic parameters, so the default value cannot be retrieved");
            }

            // Try to create the default value either trivially, or via the A
            // ctivator.CreateInstance method.
            object defaultValue;
            if (type.IsPrimitive || !type.IsNotPublic)
            {
                try
                {
                    defaultValue = Activator.CreateInstance(type);
                }
                catch (Exception e)
                {
                    throw new ArgumentException(
                        "{" + MethodBase.GetCurrentMethod() + "} Error:\n\n" +
                        "The Activator.CreateInstance method could not " +
                        "create a default instance of the supplied value type <" + type +
                        "> (Inner Exception message: \"" + e.Message + "\")", e);
                }
            }
            else
            {
                throw new ArgumentException(
                    "{" + MethodBase.GetCurrentMethod() + "} Error:\n\n" +
                    "The supplied value type <" + type + "> is not a publicly-visible type, " +
                    "so the default value cannot be retrieved");
            }

            return defaultValue;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            
        }
    }
}
