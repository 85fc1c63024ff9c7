/*
 * Reads step conditions, grouping each step's conditional data into a list under its step Guid.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public interface IStepConditionalDeserializer
	{
		public Dictionary<Guid, List<IStepConditionalData>> Deserialize(JToken stepConditionsDataExtra);
	}
}
