/*
 * Asks asynchronously whether annotations may be cleared, given whether the trigger is a scenario
 * load or a scenario exit.
 */
using System.Threading.Tasks;

namespace Scope.Core
{
    public interface IAnnotationClearConfirmer
    {
        Task<bool> ConfirmAnnotationClear(AnnotationClearSource source);
    }
}
