/*
 * Reads the root-level list of light definitions and per-node references that point into that list
 * by index.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public interface IKHRLightDeserializer
	{
		public List<IKHRLight> DeserializeRootExtension(JToken extensionBody);
		public IKHRLightReference DeserializeNodeExtension(JToken extensionBody, int nodeIndex);
	}
}
