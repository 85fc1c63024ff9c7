/*
 * Reads a Unity Color from a JSON array of three or four floats. For anything else it logs an
 * error and falls back to black, and writing is not supported.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Utilities;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class ArrayToColorConverter : JsonConverter
    {
        /// <summary>
        /// Uses Newtonsoft's AOT helper so that the list-of-float types needed by the conversion
        /// below are kept under ahead-of-time compilation.
        /// </summary>
        static ArrayToColorConverter()
        {
            AotHelper.EnsureList<float>();
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(Color);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.StartArray) 
            {
                Debug.LogError($"[{nameof(ArrayToColorConverter)}] Expected JsonToken.StartArray, got {reader.TokenType}.  Returning black");
                return Color.black;   
            }
            var source = JArray.Load(reader).ToObject<IList<float>>();
            // For example, [1, 0.5, 0] gives Color(1, 0.5, 0) with alpha 1 from Unity's
            // three-argument constructor, while [1, 0.5, 0, 0.25] sets alpha to 0.25. Two or five
            // values fall through to black.
            if (source.Count == 3)
            {
                return new Color(source[0], source[1], source[2]);
            }
            else if (source.Count == 4)
            {
                return new Color(source[0], source[1], source[2], source[3]);
            }

            Debug.LogError($"[{nameof(ArrayToColorConverter)}] Expected 3 or 4 values, got {source.Count}.  Returning black");
            return Color.black;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("This serializer does not support writing");
        }
    }
}
