/*
 * Event data carrying the annotation tool type that became active.
 */
using System;
using Scope.Core;

namespace Scope.RemoteAR.UI
{
    public class AnnotationToolTypeEventArgs : EventArgs
    {
        public AnnotationToolType AnnotationToolType { get; set; }
    }
}
