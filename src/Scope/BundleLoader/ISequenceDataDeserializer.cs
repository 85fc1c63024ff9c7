/*
 * Reads sequence extension data from its JSON token.
 */
using Newtonsoft.Json.Linq;

namespace Scope.BundleLoader
{
	public interface ISequenceDataDeserializer
	{
		public SequenceExtensionData DeserializeSequences(JToken sequenceExt);
	}
}
