/*
 * Keeps, for each integer node index, the UI Selectables registered to it in registration order.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Scope.BundleLoader
{
	public class StepSelectableRegistry : IStepSelectableRegistry
    {
        private readonly Dictionary<int, List<Selectable>> stepSelectableRegistry = new Dictionary<int, List<Selectable>>();

        /// <summary>
        /// The first registration creates the list; later ones append, and the same selectable
        /// registered twice is listed twice.
        /// </summary>
        public void RegisterSelectableForNode(int nodeIndex, Selectable selectable)
        {
            if (stepSelectableRegistry.TryGetValue(nodeIndex, out var list))
            {
                list.Add(selectable);
            }
            else
            {
                stepSelectableRegistry.Add(nodeIndex, new List<Selectable> { selectable });
            }
        }

        /// <summary>
        /// Succeeds only for indexes registered at least once, so a found list is never empty.
        /// </summary>
        public bool TryGetSelectablesForNode(int nodeIndex, out List<Selectable> selectables)
        {
            return stepSelectableRegistry.TryGetValue(nodeIndex, out selectables);
        }
    }
}
