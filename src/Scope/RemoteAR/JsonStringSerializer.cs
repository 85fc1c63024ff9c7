/*
 * Implements IStringSerializer with Json.NET, passing the static customConverters array to every
 * serialize and deserialize call.
 */
using System;
using Newtonsoft.Json;

namespace Scope.RemoteAR
{
	public class JsonStringSerializer : IStringSerializer
	{
		private static JsonConverter[] customConverters;

		public T Deserialize<T>(string serializedData)
		{
			// Null or empty input throws here, so callers get an exception instead of a default
			// value.
			if (string.IsNullOrEmpty(serializedData))
				throw new InvalidOperationException("Deserialization failed: Data was null or empty");
			
			return JsonConvert.DeserializeObject<T>(serializedData, customConverters);
		}

		public string Serialize<T>(T data)
		{
			return JsonConvert.SerializeObject(data, customConverters);
		}
	}
}
