using System.Collections.Generic;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Simple registry to keep track of the meshes that are associated with quiz system.
    /// Used when materials are applied to the target nodes, and we check against this
    /// list to determine if we need to use the highlight shader or the standard one.
    /// </summary>
    public interface IQuizMeshRegistry
    {
        /// <summary>
        /// Get all the registered target nodes
        /// </summary>
        public IEnumerable<int> GetRegisteredMeshes();

        /// <summary>
        /// Registers meshes
        /// </summary>
        public void RegisterMeshes(IEnumerable<int> newMeshes);
    }
}
