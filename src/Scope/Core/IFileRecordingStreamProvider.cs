using System.IO;

namespace Scope.Core
{
    /// <summary>
    /// Interface for the platform-specific Stream that provides a filestream depending on the
    /// selected StreamType, all streams are appended with a Recording Session's unique ID.
    /// </summary>
    public interface IFileRecordingStreamProvider
    {
        /// <summary>
        /// Each stream's path includes the recording session's unique id.
        /// </summary>
        Stream CreateStream(StreamType type);
        string GetPath(StreamType type);
    }
    
    /// <summary>
    /// SetupPath must run before any stream is created.
    /// </summary>
    public interface IFileRecordingStreamProviderBuilder : IFileRecordingStreamProvider
    {
        void SetupPath(string path);
    }
}
