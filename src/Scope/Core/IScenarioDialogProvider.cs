using System.Threading.Tasks;
using Scope.RemoteAR;

namespace Scope.Core
{
    /// <summary>
    /// Services which provide the ability to display System native dialogs from Scope.Core
    /// Specific implementations are registered during app start, and can rely on non-Core code in libraries.
    /// </summary>
    public interface IScenarioDialogProvider : IService
    {
        /// <summary>
        /// Check CanExitScenarioSession before showing the exit dialog.
        /// </summary>
        bool CanExitScenarioSession { get; }
        
        /// <summary>
        /// True means the user chose to exit.
        /// </summary>
        Task<bool> ShowExitScenarioSessionDialog(ScenarioSessionExitSource source);
        Task<ProjectLinkDialogResult> ShowProjectLinkDialog(IProjectLinkData projectLinkData);

        Task ShowPlaceContentDialog();

        Task ShowInteractiveModeWarningDialog();
    }
}
