/*
 * Exposes the current sequence and the current, queued and start steps, plus whether a current
 * step exists.
 */
namespace Scope
{
	public interface IStepProvider
	{
		ISequence CurrentSequence { get; }

		bool HasCurrentStep { get; }

		IStep CurrentStep { get; }

		IStep QueuedStep { get; }

		IStep StartStep { get; }
	}
}
