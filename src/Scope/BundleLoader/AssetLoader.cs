/*
 * Base for loaders that turn an asset id into some asset type. Subclasses implement LoadAssetAsync
 * and locate the asset's file in the bundle directory with GetPath.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Scope.BundleLoader
{
    public abstract class AssetLoader<Asset> : IAssetLoader<Asset>
    {
        protected readonly IFileSystem fileSystem;
        protected readonly IBundleDirectoryProvider bundleDirectoryProvider;

        protected AssetLoader(IBundleDirectoryProvider bundleDirectoryProvider, IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
            this.bundleDirectoryProvider = bundleDirectoryProvider ?? throw new ArgumentNullException(nameof(bundleDirectoryProvider));
        }

        public abstract Task<Asset> LoadAssetAsync(AssetId id);
        
        /// <summary>
        /// Matches files whose names start with the id; for example, id abc finds abc.png, but if
        /// abcd.png also exists both match and the call throws, as it also does when nothing
        /// matches. Private protected limits callers to subclasses in the same assembly.
        /// </summary>
        private protected string GetPath(AssetId id)
        {
            var files = fileSystem.GetFiles(bundleDirectoryProvider.BundleDirectory, $"{id}*");
            if (files.Length == 0)
            {
                throw new AssetNotFoundException(id, $"No file found for id {id}");
            }
            
            if (files.Length > 1)
            {
                throw new AssetNotFoundException(id, $"Multiple files found for id {id}, {string.Join(", ", files)}");
            }

            return files[0];
        }
    }
}
