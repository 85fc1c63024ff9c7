/*
 * Service that resolves target paths for bundle files, lists files in a directory and cleans up
 * assets.
 */
using System.Collections.Generic;
using Scope.Core;

namespace Scope.BundleLoader
{
    public interface IBundleAssetFileManager : IService
    {
        string GetFileTargetPath(string file);
        IEnumerable<string> GetFiles(string directory);
        void CleanupAssets();
    }
}
