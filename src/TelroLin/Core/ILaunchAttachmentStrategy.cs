/*
 * Strategy that checks whether it can open a scenario attachment and opens it asynchronously,
 * returning a success flag.
 */
using System.Threading.Tasks;
using Scope.Core;

namespace TelroLin.Core
{
    public interface ILaunchAttachmentStrategy
    {
        Task<bool> OpenAsync(ScenarioAttachment attachment);
        bool CanOpen(ScenarioAttachment attachment);
    }
}
