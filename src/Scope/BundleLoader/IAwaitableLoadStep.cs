using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Represents an awaitable load step that can be used to load assets
    /// </summary>
    public interface IAwaitableLoadStep : ILoadStep, ILoadProgress
    {
        /// <summary>
        /// The async counterpart of ILoadStep.Execute, reporting progress through ILoadProgress.
        /// </summary>
        Task ExecuteAsync();
    }
}
