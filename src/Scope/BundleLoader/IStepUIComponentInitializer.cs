/*
 * Async initialization of a step UI component from shared component dependencies.
 */
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    public interface IStepUIComponentInitializer
    {
        Task InitializeAsync(StepUIComponentDependencies initializationData);
    }
}
