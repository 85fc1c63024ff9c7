using Scope.Core;

namespace Scope.RemoteAR.SessionPlayback
{
    /// <summary>
    /// A replayed annotation: an annotation that applies the recorder events of its object.
    /// </summary>
    public interface IPlaybackAnnotation : IAnnotation, IRecordable
    {
    }

    public interface IPlaybackArrowAnnotation : IPlaybackAnnotation, IArrowAnnotation
    {
    }

    public interface IPlaybackCursorAnnotation : IPlaybackAnnotation, ICursorAnnotation
    {
    }

    public interface IPlaybackHighlightAnnotation : IPlaybackAnnotation, IHighlightAnnotation
    {
    }

    public interface IPlaybackLineAnnotation : IPlaybackAnnotation, ILineAnnotation
    {
    }

    public interface IPlaybackSpeechBubbleAnnotation : IPlaybackAnnotation, ISpeechBubbleAnnotation
    {
    }
}
