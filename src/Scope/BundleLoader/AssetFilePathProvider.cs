/*
 * Resolves an asset id to the path where the asset file manager keeps that file, reusing the base
 * class's bundle directory search to find the file name.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    public class AssetFilePathProvider : AssetLoader<string>, IAssetFilePathProvider
    {
        private readonly IBundleAssetFileManager assetFileManager;
        
        public AssetFilePathProvider(IBundleDirectoryProvider bundleDirectoryProvider, IFileSystem fileSystem, IBundleAssetFileManager assetFileManager) : base(bundleDirectoryProvider, fileSystem)
        {
            this.assetFileManager = assetFileManager ?? throw new ArgumentNullException(nameof(assetFileManager));
        }

        public override Task<string> LoadAssetAsync(AssetId id)
        {
            // GetPath throws AssetNotFoundException unless exactly one file matches; only that
            // file's name is passed on, so the directory it was found in does not carry over.
            var path = GetPath(id); // download path contains AssetID as filename
            var fileName = Path.GetFileName(path);
            var targetPath = assetFileManager.GetFileTargetPath(fileName);
            // Nothing here awaits, so the returned task is already completed.
            return Task.FromResult(targetPath);
        }
    }
}
