using System.Collections.Generic;

namespace Scope.RemoteAR.SessionPlayback
{
    /// <summary>
    /// Interface for persisted session data recording.
    /// </summary>
    public interface ISessionDataRecording
    {
        /// <summary>
        /// Session manifest containing metadata for the RemoteAssist session.
        /// <para>Note - The manifest may be loaded from a separate stream from FrameRecords.</para>
        /// </summary>
        RecordingManifest Manifest { get; }

        /// <summary>
        /// Frame record enumerator
        /// </summary>
        IEnumerator<FrameRecord> FrameRecords { get; }
    }
}
