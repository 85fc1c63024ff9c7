/*
 * An action to run, with a flag for whether its selection event is synchronized.
 */
using System;

namespace Scope
{
	public interface ITrigger
	{
		bool SynchronizeSelectionEvent { get; }
		void Action();
	}
}
