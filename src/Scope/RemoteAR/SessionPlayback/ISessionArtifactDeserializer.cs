namespace Scope.RemoteAR.SessionPlayback
{
    /// <summary>
    /// Interface for deserializing session artifacts retrieved from ISessionDataRecording.
    /// </summary>
    public interface ISessionArtifactDeserializer
    {
        /// <summary>
        /// Attempts to deserialize a RecordingManifest object using json.
        /// <para>Returns null if deserialization fails.</para>
        /// </summary>
        RecordingManifest DeserializeManifest(string json);

        /// <summary>
        /// Attempts to deserialize a FrameRecord object using json.
        /// <para>Returns null if deserialization fails.</para>
        /// </summary>
        FrameRecord DeserializeFrameRecord(string json);
    }
}
