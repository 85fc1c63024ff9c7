/*
 * Picks the video, audio and model files out of a bundle directory and maps each one to a path in
 * the import temporary directory. Cleaning up the assets deletes that whole directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Scope.Core;
using UnityEngine;

namespace Scope.BundleLoader
{
    public class BundleAssetFileManager : IBundleAssetFileManager
    {
        private readonly IFileSystem fileSystem;

        public BundleAssetFileManager(IFileSystem fileSystem)
        {
            this.fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        }

        /// <summary>
        /// Only the file name is kept, so "a/clip.mp4" and "b/clip.mp4" both map to the same
        /// temporary path.
        /// </summary>
        public string GetFileTargetPath(string file)
        {
            return ImportTemporaryDirectoryManager.GetTemporaryFilePath(Path.GetFileName(file));
        }

        public IEnumerable<string> GetFiles(string directory)
        {
            // && binds tighter than ||, so the scenario.glb exclusion applies only to the .glb
            // test. Unlike the extension checks, that exclusion is case-sensitive.
            return fileSystem.GetFiles(directory).Where(s =>
                s.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) ||
                s.EndsWith(".mp3", StringComparison.OrdinalIgnoreCase) ||
                s.EndsWith(".glb", StringComparison.OrdinalIgnoreCase) && !s.EndsWith("scenario.glb") || 
                s.EndsWith(".obj", StringComparison.OrdinalIgnoreCase));
        }

        public void CleanupAssets()
        {
            // The delete is recursive and removes every file under the temporary directory, not
            // just the files returned by GetFiles.
            fileSystem.DeleteDirectory(ImportTemporaryDirectoryManager.TempDir,true);            
        }
        
        /// <summary>
        /// This method does nothing. CleanupAssets is the one that removes files.
        /// </summary>
        public void CleanUp()
        {
        }   
    }
}
