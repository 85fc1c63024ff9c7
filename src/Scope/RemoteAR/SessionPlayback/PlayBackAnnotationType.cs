
namespace Scope.RemoteAR.SessionPlayback
{
    /// <summary>
    /// The type of annotations supported for playback.
    /// </summary>
    public enum PlayBackAnnotationType
    {
        // Instantiated when corresponding serializeable header does not exist in map.
        Unknown,
        /// <summary>
        /// Types with a dedicated playback representation; anything unrecognised maps to Unknown
        /// above.
        /// </summary>
        Arrow,
        Highlight,
        Cursor,
        SpeechBubble,
        Line
    }
}
