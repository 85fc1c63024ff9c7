/*
 * Reads and writes a UserPermaLink as its plain string in JSON.
 */
using System;
using Newtonsoft.Json;

namespace Scope.Core
{ 
	public class UserPermaLinkJSONConverter : JsonConverter<UserPermaLink>
	{
		public override UserPermaLink ReadJson(JsonReader reader, Type objectType, UserPermaLink existingValue, bool hasExistingValue, JsonSerializer serializer)
		{
	      // A null token value yields a UserPermaLink wrapping null, not a null object.
	      return new UserPermaLink(reader.Value?.ToString());
		}

		public override void WriteJson(JsonWriter writer, UserPermaLink value, JsonSerializer serializer)
		{
			writer.WriteValue(value.ToString());
		}
	}
}
