using System;
using System.IO;

namespace Scope.Core
{
    /// <summary>
    /// Opens one file per stream type in the recording folder given to SetupPath, named by the type
    /// with this recording session's unique id appended, e.g. "ANNOTATIONLOG_3f2a...".
    /// </summary>
    public class FileRecordingStreamProvider : IFileRecordingStreamProviderBuilder
    {
        private readonly string sessionId = Guid.NewGuid().ToString("N");
        private string folder;

        public void SetupPath(string path)
        {
            folder = Directory.CreateDirectory(path).FullName;
        }

        public string GetPath(StreamType type)
        {
            return Path.Combine(folder, $"{type}_{sessionId}");
        }

        /// <summary>
        /// Creates or truncates the file; others may read it while it is written.
        /// </summary>
        public Stream CreateStream(StreamType type)
        {
            return new FileStream(GetPath(type), FileMode.Create, FileAccess.Write, FileShare.Read);
        }
    }
}
