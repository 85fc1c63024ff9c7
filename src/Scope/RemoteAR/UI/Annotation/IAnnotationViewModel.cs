/*
 * Observable, disposable view model exposing an annotation and whether it is visible.
 */
namespace Scope.RemoteAR.UI.Annotation
{
    using Scope.Core;
    using System;
    using Foundation.Databinding;

    public interface IAnnotationViewModel : IObservableModel, IDisposable
    {
        bool IsVisible { get; }
        IAnnotation Annotation { get; }
    }
}
