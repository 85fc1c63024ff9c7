using UnityEngine;

namespace Scope
{
    /// <summary>
    /// Used to copy the serialize fields from one component to another.
    /// </summary>
    public interface IComponentCopier
    {
        /// <summary>
        /// Copies serialized fields from one component to another.
        /// </summary>
        /// <param name="copyFrom">
        /// The GameObject to copy from.
        /// </param>
        /// <param name="copyTo">
        /// The GameObject to copy to.
        /// </param>
        /// <returns>
        /// True if the copied succeeded, false otherwise.
        /// </returns>
        bool Copy(GameObject copyFrom, GameObject copyTo);
    }
}
