using System.Collections.Generic;
using UnityEngine.Networking;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Store selectable objects that can be triggered by various triggers scoped to a step.
    /// Typically used for 3D component quizzes, so that other triggers (e.g. proximity) can trigger
    /// the selectable component's handlers.
    /// </summary>
    public interface IStepSelectableRegistry
    {
        /// <summary>
        /// Register a selectable for node. Since we know what nodes are on 3D inspect objects,
        /// those are the only ones that currently implement selectable.
        /// </summary>
        public void RegisterSelectableForNode(int nodeIndex, Selectable selectable);

        /// <summary>
        /// Try to get all 3D components (selectables) on this step.
        /// </summary>
        public bool TryGetSelectablesForNode(int nodeIndex, out List<Selectable> selectables);
    }
}
