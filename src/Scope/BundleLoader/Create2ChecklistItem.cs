/*
 * Reads one checklist item from JSON through a custom converter rather than attribute mapping. The
 * converter pulls each field by key, each with its own default, and parses the highlight colour
 * from an HTML-style string. It reads options only for the item types that carry them, and it
 * refuses to write an item back to JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using UnityEngine;

namespace Scope.BundleLoader
{
    [JsonConverter(typeof(Create2ChecklistItemConverter))]
    public class Create2ChecklistItem : ICreate2ChecklistItem
    {
        /// <summary>
        /// A stored attempts value of -1 means unlimited attempts; a missing attempts key also
        /// becomes -1, so such an item reports UnlimitedAttempts.
        /// </summary>
        private const int UNLIMITED_ATTEMPTS_VAL = -1;

        public const string TYPE_KEY = "type";
        public const string DESCRIPTION_KEY = "description";
        public const string EVENT_KEY = "event"; //Legacy name
        public const string PRIORITY_KEY = "priority"; //Replaces EVENT_KEY
        public const string OPTIONS_KEY = "options";
        public const string MUSTRESPOND_KEY = "mustRespond";
        public const string ATTEMPTS_KEY = "attempts";
        public const string WEIGHT_KEY = "score";
        public const string SHOW_CALLOUTS_KEY = "showCallouts";
        public const string SHOW_HIGHLIGHTS_KEY = "showHighlights";
        public const string HIGHLIGHT_KEY = "highlightColor";
        public const string HIGHLIGHT_SIZE_KEY = "highlightSphereSize"; 
        public const string PREFILLEDANSWER_KEY = "prefill";

        /// <summary>
        /// Weight is read from the score key; a missing key gives 0.
        /// </summary>
        public int Weight { get; set; }
        public int Attempts { get; set; }
        public bool? MustRespond { get; set; } = null;
        public Create2ChecklistItemType Type { get; set; }
        public string Description { get; set; }
        public string PrefilledAnswer { get; set; }

        //Null value means parent checklist item must be referenced.
        // Capture here to detect if item needs a priority set explicitly
        public Create2ChecklistItemPriority? Priority { get; set; } = null; 

        //3D prefs
        public float HighlightSize { get; set; }
        
        //Derived predicates from the above master values
        public bool UnlimitedAttempts => Attempts == UNLIMITED_ATTEMPTS_VAL;

        public bool ShowCallouts { get; set; } = false;
        public bool ShowHighlights { get; set; } = false;
        /// <summary>
        /// This colour stays whenever the JSON has no highlightColor or its string fails to parse.
        /// </summary>
        public Color HighlightColor { get; set; } = new Color(0.99f, 0.72f, 0.011f, 1f);

        /// <summary>
        /// Starts empty, so item types without options still give SanitizeOptions a zero-length
        /// array.
        /// </summary>
        public Create2ChecklistOption[] Options = Array.Empty<Create2ChecklistOption>();
        ICreate2ChecklistOption[] ICreate2ChecklistItem.Options => Options;

        private class Create2ChecklistItemConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Create2ChecklistItem);
            }

            /// <summary>
            /// The whole object is loaded first, so keys can be looked up in any order and absent
            /// keys fall back to defaults instead of failing.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JObject jObject = JObject.Load(reader);

                Create2ChecklistItem item = new Create2ChecklistItem()
                {
                    Type = ToValue<Create2ChecklistItemType>(jObject, TYPE_KEY),
                    Description = ToValue<string>(jObject, DESCRIPTION_KEY),
                    Priority = ToValue<Create2ChecklistItemPriority?>(jObject, PRIORITY_KEY),
                    MustRespond = ToValue<bool>(jObject, MUSTRESPOND_KEY),
                    Attempts = ToValue<int>(jObject, ATTEMPTS_KEY, UNLIMITED_ATTEMPTS_VAL),
                    Weight = ToValue<int>(jObject, WEIGHT_KEY),
                    ShowCallouts = ToValue<bool>(jObject, SHOW_CALLOUTS_KEY),
                    ShowHighlights = ToValue<bool>(jObject, SHOW_HIGHLIGHTS_KEY),
                    HighlightSize = ToValue(jObject, HIGHLIGHT_SIZE_KEY, 0.1f),
                    PrefilledAnswer = ToValue<string>(jObject, PREFILLEDANSWER_KEY)
                };

                //Handle weird highlight parsing
                string highlight = ToValue<string>(jObject, HIGHLIGHT_KEY);
                // TryParseHtmlString accepts forms such as #RRGGBB or a colour name; when parsing
                // fails, the default colour stays.
                if(highlight != null)
                {
                    if(ColorUtility.TryParseHtmlString(highlight, out Color highlightColor))
                    {
                        item.HighlightColor = highlightColor;
                    }
                }

                // Only these five types take the options array; any other type ignores an options
                // key and keeps the empty default.
                switch (item.Type)
                {
                    case Create2ChecklistItemType.MultiOption:
                    case Create2ChecklistItemType.YesNoOption:
                    case Create2ChecklistItemType.MultiSelect:
                    case Create2ChecklistItemType.MultiOption3D:
                    case Create2ChecklistItemType.MultiSelect3D:
                        item.Options = jObject[OPTIONS_KEY]?.ToObject<Create2ChecklistOption[]>();
                        break;
                }

                return item;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // Any attempt to serialize an item throws, so these objects can only be read.
                throw new InvalidOperationException("Checklist data only support deserialization");
            }

            /// <summary>
            /// A missing key gives default(T), for example 0 for int, false for bool and null for
            /// strings and nullable types. A key that is present is converted with ToObject, which
            /// may throw if its value does not fit T.
            /// </summary>
            private T ToValue<T>(JObject json, string key)
            {
                if (json.TryGetValue(key, out var value))
                {
                    return value.ToObject<T>();
                }
                return default(T);
            }

            /// <summary>
            /// Same lookup, except that a missing key returns the supplied value; attempts uses -1
            /// and highlight size 0.1.
            /// </summary>
            private T ToValue<T>(JObject json, string key, T defaultValue)
            {
                if (json.TryGetValue(key, out var value))
                {
                    return value.ToObject<T>();
                }
                return defaultValue;
            }
        }
    }
}
