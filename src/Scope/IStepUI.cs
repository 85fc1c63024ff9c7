/*
 * Holds a step's UI components and supports adding, listing, cleaning up and clearing them.
 */
using System.Collections.Generic;
namespace Scope
{
	public interface IStepUI
	{
		void AddComponent(IStepUIComponent component);

		void CleanUp();

		IEnumerable<IStepUIComponent> Components { get; }

		void ClearComponents();
	}
}
