/*
 * A named, numbered sequence of steps within a flow, with a settable default link and named links
 * resolved through Next; AddStep appends steps.
 */
using System.Collections.Generic;

namespace Scope
{
	public interface ISequence
	{
		IScopeFlow ScopeFlow { get; }
		string Name { get; }
		int ID { get; }
		IReadOnlyList<IStep> SequenceSteps { get; }
		ISequence DefaultLink { get; }

		void SetDefaultLink(ISequence newDefaultLink);

		Step NextStep(IStep relativeStep = null);

		ISequence Next(string linkName = "");

		void AddStep(Step step);
	}
}
