using System.Collections;

namespace Scope.BundleLoader
{
    /// <summary>
    /// a load step defines a stage in the loading process with a message for paper and ultrablue, a progress stage (weight) and a number of substeps for progress within this step
    /// </summary>
    public interface ILoadStep : ILoadProgress
    {
        /// <summary>
        /// message that is displayed on the screen
        /// </summary>
        string Message { get; }
        /// <summary>
        /// An exception if this step has faulted this may or may not prevent loading the next step
        /// </summary>
        System.Exception Exception { get; }
        /// <summary>
        /// returns true if an exception was thrown within this step
        /// </summary>
        bool IsFaulted { get; }
        /// <summary>
        /// execute this loading step as a coroutine
        /// may throw an exception
        /// </summary>
        /// <returns>enumerator for the procedure</returns>
        IEnumerator Execute();
    }
}
