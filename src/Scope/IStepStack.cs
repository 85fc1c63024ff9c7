/*
 * Stack of integer step ids with push, pop, peek and clear; TryPopStep returns its success as a
 * bool, and IStepStackBuilder creates stacks.
 */
using System.Collections.Generic;

namespace Scope
{
	public interface IStepStack
	{
		int Count { get; }

		void PushStep(int step);
		bool TryPopStep(out int step);
		void TryRemoveTop();
		IEnumerable<int> PeekStack();
		int Peek();
		void Clear();
	}

	public interface IStepStackBuilder
	{
		IStepStack Build();
	}
}
