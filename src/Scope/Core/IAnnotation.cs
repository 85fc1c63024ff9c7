/*
 * The base annotation contract: an integer ID, a visibility flag and property change notification.
 */
using Scope.RemoteAR;
using System.ComponentModel;

namespace Scope.Core
{
    public interface IAnnotation : INotifyPropertyChanged
    {
        int ID { get; }
        bool IsVisible { get; }
    }
}
