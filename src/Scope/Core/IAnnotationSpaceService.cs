/*
 * Holds the settable active annotation space and raises an event when it changes.
 */
using System;

namespace Scope.Core
{
    public interface IAnnotationSpaceService : IService
    {
        IAnnotationSpace ActiveAnnotationSpace { get; set; }
        event EventHandler<AnnotationSpaceEventArgs> OnActiveAnnotationSpaceChanged; 
    }
}
