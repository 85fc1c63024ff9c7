/*
 * Loads a session manifest as text from a given source without blocking the caller.
 */
using System.Threading.Tasks;

namespace Scope.RemoteAR.SessionPlayback
{
    public interface IRecordingManifestLoader
    {
        Task<string> LoadSessionManifest(string source);
    }
}
