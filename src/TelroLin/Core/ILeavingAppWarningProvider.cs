/*
 * Shows a warning about leaving the app and returns whether the user cancelled or chose to view
 * the document.
 */
using System.Threading.Tasks;

namespace TelroLin.Core
{
    public enum LeavingAppWarningResult
    {
        Cancel,
        ViewDocument
    }

    public interface ILeavingAppWarningProvider : Scope.Core.IService
    {
        Task<LeavingAppWarningResult> ShowWarning();
    }
}
