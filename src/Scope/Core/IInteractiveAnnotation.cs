/*
 * An annotation with settings that also reports whether the current user owns it.
 */
using System.ComponentModel;

namespace Scope.Core
{
    public interface IInteractiveAnnotation : IAnnotation, INotifyPropertyChanged, IAnnotationSettings
    {
        bool isOwnedByCurrentUser { get; }
    }
}
