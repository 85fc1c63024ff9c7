using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
	/// <summary>
	/// All overloads take an already parsed JToken rather than a raw string. The generic form suits
	/// types known at compile time. The callback form delivers the result through withResult, and
	/// its returned task carries no value. The Type form serves types chosen at runtime, such as a
	/// component type looked up from a serializer, and returns object for the caller to cast. Each
	/// returns a task, so finishing and failures surface through awaiting or continuing it. Nothing
	/// here guarantees completion before the call returns.
	/// </summary>
	public interface IWorkLinkDeserializer
	{
		/// <summary>
		/// This is a super basic wrapper around the default JsonConvert. The default converters are automatically loaded. You can parse classes you have made that match the entirety of the json format.
		///
		/// This is a task, so you can check if it has finished using the continuation with a callback or an async function.
		///     DeserializeJTokenToObject().ContinueWith(task => { ...do stuff })
		///     await DeserializeJTokenToObject()	// Warning: this requires the calling function to also be async.
		/// </summary>
		/// <typeparam name="T">The type of object to deserialize the json into.</typeparam>
		/// <param name="jtoken">The parsed json to convert into the listed type.</param>
		/// <returns>The deserialized object.</returns>
		Task<T> DeserializeJTokenToObject<T>(JToken jtoken);

		/// <summary>
		/// This is a super basic wrapper around the default JsonConvert. The default converters are automatically loaded. You can parse classes you have made that match the entirety of the json format.
		///
		/// This is a task, so you can check if it has finished using the continuation with a callback or an async function.
		///     DeserializeJTokenToObject().ContinueWith(task => { ...do stuff })
		///     await DeserializeJTokenToObject()	// Warning: this requires the calling function to also be async.
		/// </summary>
		/// <typeparam name="T">The type of object to deserialize the json into.</typeparam>
		/// <param name="jtoken">The parsed json to convert into the listed type.</param>
		/// <param name="withResult">The yet to deserialize object.</param>
		/// <returns>Nothing.</returns>
		Task DeserializeJTokenToObject<T>(JToken jtoken, Action<T> withResult);

		/// <summary>
		/// This is a super basic wrapper around the default JsonConvert. The default converters are automatically loaded. You can parse classes you have made that match the entirety of the json format.
		///
		/// This is a task, so you can check if it has finished using the continuation with a callback or an async function.
		///     DeserializeJTokenToObject().ContinueWith(task => { ...do stuff })
		///     await DeserializeJTokenToObject()	// Warning: this requires the calling function to also be async.
		/// </summary>
		/// <param name="type">The type of the object to deserialize the json into.</param>
		/// <param name="jtoken">The parsed json to convert into the listed type.</param>
		/// <returns>The deserialized object.</returns>
		Task<object> DeserializeJTokenToObject(Type type, JToken jtoken);
	}
}
