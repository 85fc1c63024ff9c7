/*
 * Reads the whole file at the given path synchronously and returns its text as an already
 * completed task, so read errors throw from the call itself.
 */
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.RemoteAR.SessionPlayback
{
    public class LocalRecordingManifestLoader : IRecordingManifestLoader
    {
        public Task<string> LoadSessionManifest(string source)
        {
            return Task.FromResult(File.ReadAllText(source));
        }
    }
}
