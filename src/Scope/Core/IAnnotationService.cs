/*
 * Defines the annotation tool and annotation type enums and the service that hands out a tool for
 * each tool type. The service clears all annotations and reports the annotation count, raising
 * events when the count changes or the tools are reset.
 */
using System;
using Scope.RemoteAR;
using Scope.Core.ARPlatform;

namespace Scope.Core
{
    /// <summary>
    /// Tool values and AnnotationType values do not line up: DRAWING is 1 here but 0 in
    /// AnnotationType, so map between them by name, not by integer.
    /// </summary>
    public enum AnnotationToolType
    {
        HAND = 0,
        DRAWING = 1,
        HIGHLIGHT = 2,
        SPEECHBUBBLE = 3,
        ARROW = 4,
        ERASING = 5,
        SELECT = 6
    }
    
    public enum AnnotationClearSource
    {
        ScenarioLoad,
        ScenarioExit
    }

    public enum AnnotationType
    {
        DRAWING = 0,
        HIGHLIGHT = 1,
        SPEECHBUBBLE = 2,
        ARROW = 3
    }
    
    public interface IAnnotationService : IService, IObservableAnnotationOwner
    {
        IAnnotationSpace CurrentCanvasState { get; }
        IAnnotationTool GetAnnotationTool(AnnotationToolType annotationToolType);
        void ClearAll();
        int AnnotationCount { get; }
        event EventHandler OnAnnotationCountChanged;
        event EventHandler OnToolsReset;
    }
}
