/*
 * Declares how a scope flow, its sequences, numbered steps and checklists become Newtonsoft JSON
 * objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Scope.Requests
{
	public interface IScopeFlowJSONSerializer
	{
		JObject Serialize(IScopeFlow scopeFlow);
		JObject SerializeSequence(ISequence sequence);
		JObject SerializeStep(IStep step, int order);

		IEnumerable<JObject> SerializeChecklist(IChecklist checklist);
	}
}
