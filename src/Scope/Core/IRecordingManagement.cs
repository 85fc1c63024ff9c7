namespace Scope.Core
{
    /// <summary> Provides interface for starting and stopping the recording, and provides access to the RecordingLength property</summary>
    public interface IRecordingManagement
    {
        /// <summary>
        /// Recording is written through the stream provider passed to StartRecording.
        /// </summary>
        long RecordingLength { get; }
        void StartRecording(IFileRecordingStreamProvider streamProvider);
        void StopRecording();
    }
}
