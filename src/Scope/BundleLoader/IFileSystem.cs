/*
 * File and directory operations the bundle code depends on, with synchronous and asynchronous
 * variants for copying and reading whole files.
 */
using System.IO;
using System.Threading.Tasks;

namespace Scope.BundleLoader
{
    /// <summary>
    /// Abstraction for a file system, used for testing
    /// </summary>
    public interface IFileSystem
    {
        bool FileExists(string path);
        void CreateFile(string path, Stream stream);
        void MoveFile(string from, string to);
        void DeleteFile(string path);
        /// <summary>
        /// The overwrite flag decides whether an existing destination file may be replaced.
        /// </summary>
        void CopyFile(string from, string to, bool overwrite);
        Task CopyFileAsync(string from, string to, bool overwrite);
        FileStream OpenReadFile(string path);
        byte[] ReadAllBytes(string path);
        Task<byte[]> ReadAllBytesAsync(string path);

        bool DirectoryExists(string path);
        void CreateDirectory(string path);
        void DeleteDirectory(string path, bool recursive);
        string[] GetFiles(string path);
        string[] GetFiles(string path, string searchPattern);
        /// <summary>
        /// SearchOption from System.IO chooses between the top directory only and all
        /// subdirectories; the shorter overloads take no such option.
        /// </summary>
        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);
        /// <summary>
        /// Returns a long, so sizes beyond the int range fit.
        /// </summary>
        long GetFileSize(string path);
    }
}
