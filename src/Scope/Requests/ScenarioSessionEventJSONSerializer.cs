/*
 * Serialize passes the whole event to JObject.FromObject, so the JSON names come from the model's
 * own attributes. Deserialize reads the event_data object, builds the payload class chosen by
 * event_type from its fields, and then builds the event from the top-level keys. An event_type
 * that matches no case throws a JsonSerializationException.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using Scope.WebModels;

namespace Scope.Requests
{
	/// <summary>
	/// Writes a session event as the JSON its attributes name (event_type, session_guid, step_identifier,
	/// attribute_identifier, recorded_at, user_permalink, event_data) and reads it back, building the
	/// payload class that the event_type names.
	/// </summary>
	public class ScenarioSessionEventJSONSerializer : IScenarioSessionSerializer<JObject>, IScenarioSessionDeserializer<JObject>
	{
		/// <summary>
		/// This one serializer is shared by both directions. It lets ToObject build types whose
		/// parameterless constructor is not public.
		/// </summary>
		static readonly JsonSerializer Serializer = new JsonSerializer { ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor };

		public JObject Serialize(ScenarioSessionEvent e)
		{
			return JObject.FromObject(e, Serializer);
		}

		public ScenarioSessionEvent Deserialize(JObject e)
		{
			// A missing or non-object event_data becomes an empty object, so the field reads below
			// return null tokens.
			JObject d = e[ScenarioSessionEventSchema.EventDataKey] as JObject ?? new JObject();
			// An absent token gives default(T); for example, a missing witnesses field gives null.
			T Get<T>(JToken token) => token == null ? default(T) : token.ToObject<T>(Serializer);
			// Read for every event type, but only the view-step and checklist payloads take it.
			var witnesses = Get<UserPermaLink[]>(d["witnesses"]);
			ScenarioSessionEventData data;
			// A missing event_type casts to null and falls through to the default case.
			switch ((string)e[ScenarioSessionEventSchema.EventTypeKey])
			{
				case "create_session": data = new CreateScenarioSessionEventData(); break;
				case "continue_session": data = new ContinueScenarioSessionEventData(); break;
				case FinishScenarioSessionEventDataSchema.EventName: data = new FinishScenarioSessionEventData(); break;
				case "enter_session":
					JToken location = d["location"], device = d["device"];
					// Location and device are kept only when they are JSON objects. Absence or any
					// other token type gives null.
					data = new EnterScenarioSessionEventData(new ScenarioSessionEnterSource((string)d["source"]),
						location?.Type == JTokenType.Object ? new Location((float)location["latitude"], (float)location["longitude"]) : (Location?)null,
						device?.Type == JTokenType.Object ? new SystemInformation((string)device["operating_system"], (string)device["model"], (string)device["unique_identifier"]) : (SystemInformation?)null);
					break;
				case ExitScenarioSessionEventDataSchema.EventName:
					data = new ExitScenarioSessionEventData(new ScenarioSessionExitSource((string)d["source"]))
						{ projectLinkData = Get<ExitScenarioSessionEventData.SerializableProjectLinkData?>(d[ExitScenarioSessionEventDataSchema.ProjectLinkKey]) };
					break;
				case ViewStepEventDataSchema.EventName: data = new ViewStepEventData(new NavigationSource((string)d["source"]), witnesses); break;
				// The value field is passed on as a raw token, whatever its JSON type.
				case ChecklistItemCompleteEventDataSchema.EventName: data = new ChecklistItemCompleteEventData(d["value"], witnesses, (string)d["user_name"]); break;
				// The quiz payload is read whole by the serializer rather than field by field.
				case QuizItemCompleteEventDataSchema.EventName: data = d.ToObject<QuizItemCompleteEventData>(Serializer); break;
				case "screenshot_captured": data = new ScenarioScreenshotEventData((int)d["screenshot_identifier"]); break;
				case "view_attachment": data = new ViewAttachmentEventData((string)d["filename"]); break;
				// A missing or malformed call_session_guid makes new Guid throw.
				case "call_connect": data = new CallConnectedScenarioSessionEventData(new Guid((string)d["call_session_guid"]), Get<UserPermaLink>(d["user_permalink"])); break;
				case "call_disconnect": data = new CallDisconnectedScenarioSessionEventData(new Guid((string)d["call_session_guid"]), Get<UserPermaLink>(d["user_permalink"])); break;
				default: throw new JsonSerializationException($"Unknown session event type {e[ScenarioSessionEventSchema.EventTypeKey]}");
			}

			// The step ID and recorded_at are required, while the attribute ID may be missing or
			// null.
			return new ScenarioSessionEvent((int)e[ScenarioSessionEventSchema.StepIDKey], (int?)e[ScenarioSessionEventSchema.AttributeIDKey],
				(DateTime)e[ScenarioSessionEventSchema.RecordedAtKey], Get<UserPermaLink>(e[ScenarioSessionEventSchema.UserPermalinkKey]), data)
			{
				SessionGUID = new Guid((string)e[ScenarioSessionEventSchema.SessionGuidKey])
			};
		}
	}
}
