/*
 * Works out the platform-dependent temporary folder for imports and a Resources folder beneath it,
 * then maps a file name to a path in one of them. The data path and persistent data path are read
 * from Application once and kept in static fields, so CachePaths can capture them early and later
 * reads reuse the stored values. TempDir and ResourcesDir create their folders on demand, so
 * asking GetTemporaryFilePath for a path can create directories as a side effect.
 */
using System.IO;
using UnityEngine;

namespace Scope
{
    public static class ImportTemporaryDirectoryManager
    {
        static string _applicationDataPath;
        static string _applicationPersistentDataPath;
        static string _resourcesDir;
        static string _tempDir;

        public static RuntimePlatform ApplicationPlatform { get { return Application.platform; } }
        public static string ApplicationDataPath
        {
            get
            {
                if (_applicationDataPath == null)
                    _applicationDataPath = Application.dataPath;
                return _applicationDataPath;
            }
        }
        public static string ApplicationPersistentDataPath
        {
            get
            {
                if (_applicationPersistentDataPath == null)
                    _applicationPersistentDataPath = Application.persistentDataPath;
                return _applicationPersistentDataPath;
            }
        }
        static string ResourcesDir
        {
            get
            {
                // The Resources folder is created only on this first resolution; unlike TempDir,
                // it is not checked again on later reads.
                if (_resourcesDir == null)
                {
                    _resourcesDir = Path.Combine(TempDir, "Resources");

                    if (!Directory.Exists(_resourcesDir))
                        Directory.CreateDirectory(_resourcesDir);
                }

                return _resourcesDir;
            }
        }

        public static string TempDir
        {
            get
            {
                if (_tempDir == null)
                {
                    // On iOS the folder sits in a tmp directory beside the persistent data path:
                    // ".." climbs one level, and PathExtensions.Combine joins the four parts left
                    // to right.
                    if (Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        _tempDir = PathExtensions.Combine(ApplicationPersistentDataPath, "..", "tmp", "Temp");
                    }
                    else if (Application.platform == RuntimePlatform.WindowsEditor)
                    {
                        // In the Windows editor the folder goes under the data path; every other
                        // non-iOS platform uses the persistent data path.
                        _tempDir = Path.Combine(ApplicationDataPath, "Temp");
                    }
                    else
                    {
                        _tempDir = Path.Combine(ApplicationPersistentDataPath, "Temp");
                    }
                }

                // This check runs on every read, not only the first, so the folder is recreated if
                // it was deleted after the path was cached.
                if (!Directory.Exists(_tempDir))
                    Directory.CreateDirectory(_tempDir);

                return _tempDir;
            }
        }

        public static string GetTemporaryFilePath(string fileName)
        {
            // Put MP3s in the Resources folder, because only Resources files can be accessed by AudioManager
            string path;
            // The extension match is exact and case-sensitive, so "clip.mp3" goes to ResourcesDir
            // while "clip.MP3" falls through to TempDir.
            switch (Path.GetExtension(fileName))
            {
                case ".mp3":
                    path = Path.Combine(ResourcesDir, fileName);
                    break;
                default:
                    path = Path.Combine(TempDir, fileName);
                    break;
            }

            return path;
        }
        
        /// <summary>
        /// Only the two path values are stored; ApplicationPlatform is not cached and reads
        /// Application.platform again on every access.
        /// </summary>
        public static void CachePaths()
        {
            // Access properties which callback and processes on the main thread.
            _ = ApplicationDataPath;
            _ = ApplicationPersistentDataPath;
            _ = ApplicationPlatform;
        }
    }
}
