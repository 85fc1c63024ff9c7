/*
 * Turns manifest and frame-record JSON into objects. A custom converter makes each polymorphic
 * recorder event in the JSON the concrete event subclass named by its Type and
 * RecorderEventProperty fields. The generic creation converter loads each event into a JObject,
 * asks the subclass to construct the right instance, then populates that instance's members from
 * the same JSON.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scope.RemoteAR.SessionPlayback
{
    public class SessionArtifactDeserializer : ISessionArtifactDeserializer
    {
        public RecordingManifest DeserializeManifest(string json)
        {
            using (var stringReader = new System.IO.StringReader(json))
            using (var reader = new JsonTextReader(stringReader))
            {

                return JsonConvert.DeserializeObject<RecordingManifest>(json,
                     new RecorderEventConverter());
            }
        }

        public FrameRecord DeserializeFrameRecord(string json)
        {
            using (var stringReader = new System.IO.StringReader(json))
            using (var reader = new JsonTextReader(stringReader))
            {
                return JsonConvert.DeserializeObject<FrameRecord>(json,
                    new RecorderEventConverter());
            }
        }
    }

    /// <summary>
    /// Read-only converter: WriteJson throws, so serialising through it fails.
    /// </summary>
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        // This flavor of the JsonConverter only supports deserialization for the given object type
        public override bool CanConvert(Type objectType)
        {
            // Exact type match only, so members declared as a concrete event subclass are left to
            // default deserialisation.
            return typeof(T) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                // Load the JSON into a JObject
                JObject jObject = JObject.Load(reader);

                // Get an instance of our custom type using our override function
                T target = Create(objectType, jObject);

                // Populate the instance with the JSON data
                serializer.Populate(jObject.CreateReader(), target);

                return target;
            }
            catch(JsonReaderException)
            {
                // Malformed JSON for an event yields null instead of failing the whole document.
                return null;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    public class RecorderEventConverter : JsonCreationConverter<RecorderEvent>
    {
        override protected RecorderEvent Create(Type objectType, JObject jObject)
        {
            // Determines which type of event to create:
            // 0 == CreateRecorderEvent
            // 1 == DeleteRecorderEvent
            // 2 == UpdateRecorderEvent

            switch ((RecorderEventType)jObject["Type"].Value<int>())
            {
                case RecorderEventType.CREATE:
                    return new CreateRecorderEvent();
                case RecorderEventType.DELETE:
                    return new DeleteRecorderEvent();
                case RecorderEventType.UPDATE:
                    // The RecorderEventProperty field picks the update subclass through
                    // UpdateEventFactory, so the property decides the payload type.
                    return UpdateEventFactory.Create((RecorderEventProperty)jObject["RecorderEventProperty"].Value<int>());
            }
            // Type values outside the three listed return null.
            return null;
        }
    }
}
