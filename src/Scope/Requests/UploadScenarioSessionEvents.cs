/*
 * Uploads a batch of scenario session events for one AR content item as a single JSON post. The
 * constructor serializes each event through the supplied serializer into an events array before
 * the base request is built. The response handler turns the server's reply into the session GUID
 * and the number of events created. Generic serializer and deserializer interfaces separate the
 * event encoding from its payload type.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scope.Requests
{
	public struct WorkInstructionEventsCreationData
	{
		public Guid SessionGUID { get; }
		public int EventsCreated { get; }

		public WorkInstructionEventsCreationData(Guid SessionGUID, int EventsCreated)
		{
			this.SessionGUID = SessionGUID;
			this.EventsCreated = EventsCreated;
		}
	}

	public class ScenarioSessionEventBatchUpload : JSONPost<WorkInstructionEventsCreationData>
	{
		public ScenarioSessionEventBatchUpload(Core.IUser user, int arContentId, IScenarioSessionSerializer<JObject> serializer, IEnumerable<Core.ScenarioSessionEvent> events) :
			base(user, $"{Endpoints.API_URL}/api/v2/ar_contents/{arContentId}/work_instruction_events.json", CreatePostBody(serializer, events)) { }

		/// <summary>
		/// Static because it runs inside the base constructor call, before the instance exists.
		/// Events keep their enumeration order, and an empty sequence yields {"events": []}.
		/// </summary>
		private static JObject CreatePostBody(IScenarioSessionSerializer<JObject> serializer, IEnumerable<Core.ScenarioSessionEvent> events)
		{
			var eventArray = new JArray();
			foreach(var e in events)
			{
				var serialized = serializer.Serialize(e);
				eventArray.Add(serialized);
			}

			var obj = new JObject();
			obj.Add("events", eventArray);
			return obj;
		}

		protected override Task<WorkInstructionEventsCreationData> HandleResponse(byte[] data)
		{
			try
			{
				var jsonObject = JObject.Parse(Encoding.UTF8.GetString(data));
				var sessionGUIDString = jsonObject["session_guid"].Value<string>();
				var eventsCreated = jsonObject["events_created"].Value<int>();
				return Task.FromResult(new WorkInstructionEventsCreationData(new Guid(sessionGUIDString), eventsCreated));
			}
			catch (JsonReaderException e)
			{
				Debug.LogException(e);
				Debug.LogError($"Failed to parse event creation data as JSON");
				// On malformed JSON the result is default: Guid.Empty and zero events created.
				return Task.FromResult(default(WorkInstructionEventsCreationData));
			}
		}
	}

	public interface IScenarioSessionDeserializer<T>
	{
		Core.ScenarioSessionEvent Deserialize(T e);
	}

	public interface IScenarioSessionSerializer<T>
	{
		T Serialize(Core.ScenarioSessionEvent e);
	}
}
