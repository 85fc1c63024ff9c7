/*
 * Wraps file and directory operations, mostly by handing them to UnifiedIO, and adds path
 * normalization for comparison and an iOS-specific library location.
 */
using System;
using System.IO;
using UnityEngine;

namespace Scope
{
    public static class FileHelper
    {
        public static void ClearDirectory(string Directory)
        {
            UnifiedIO.Directory.DeleteContents(Directory);
        }

        public static bool ByteArrayToFile(string FileName, byte[] ByteArray)
        {
            try
            {
                // Any exception from the write is logged and turned into a false return instead of
                // propagating.
                UnifiedIO.File.WriteBytes(FileName, ByteArray);

                return true;
            }
            catch (Exception ex)
            {
                Debug.Log("Exception caught in process: " + ex);
            }
    
            return false;
        }

        public static string NormalizePath(string path)
        {
            // The input must parse as an absolute URI; trailing separators are trimmed and the
            // result upper-cased, so C:\Data\ and c:\data compare equal.
            return Path.GetFullPath(new Uri(path).LocalPath)
                       .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                       .ToUpperInvariant();
        }

        public static bool ArePathsEqual(string path1, string path2)
        {
            return NormalizePath(path1) == NormalizePath(path2);
        }

        //Copys files to directory and overwrites existing files
        public static void CopyFilesAndOverwrite(string[] files, string directory)
        {
            foreach (string file in files) 
            {
                // Only the file name is kept, so sources with the same name in different folders
                // target the same destination.
                string name = Path.GetFileName(file);
                string dest = Path.Combine(directory, name);
                UnifiedIO.File.Copy(file, dest);
            }
        }

        public static void DeleteFiles(string[] files)
        {
            foreach(string file in files) {
                UnifiedIO.File.Delete(file);
            }
        }
        public static string LibraryPath(string file_name)
        {

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // On iOS the path is relative to the working directory, and the folder is created
                // on first use; other platforms get the name back unchanged.
                string libraryPath = PathExtensions.Combine("..", "Library", "Application Support", "TelroLin");
                if (!UnifiedIO.Directory.Exists(libraryPath))
                    UnifiedIO.Directory.Create(libraryPath);

                return Path.Combine(libraryPath, file_name);
            }

            return file_name;
        }
    }
}
