/*
 * An annotation owner that raises one added event per annotation kind: cursor, speech bubble,
 * line, arrow and highlight. It also raises an event after any annotation is deleted.
 */
using System;
using System.Collections.Generic;

namespace Scope.Core
{
    public interface IObservableAnnotationOwner
    {
        event EventHandler<AnnotationEventArgs<ICursorAnnotation>> CursorAnnotationAdded;
        event EventHandler<AnnotationEventArgs<ISpeechBubbleAnnotation>> SpeechBubbleAnnotationAdded;
        event EventHandler<AnnotationEventArgs<ILineAnnotation>> LineAnnotationAdded;
        event EventHandler<AnnotationEventArgs<IArrowAnnotation>> ArrowAnnotationAdded;
        event EventHandler<AnnotationEventArgs<IHighlightAnnotation>> HighlightAnnotationAdded;
        event EventHandler<AnnotationEventArgs> AfterAnnotationDeleted;
        /// <summary>
        /// Returns the current annotations as a list of T; T carries no constraint.
        /// </summary>
        List<T> GetAllCurrentAnnotations<T>();
    }
}
