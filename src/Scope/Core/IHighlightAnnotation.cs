/*
 * A deletable highlight annotation exposing its color, a maximum size and a settable local
 * position.
 */
using System.ComponentModel;
using UnityEngine;

namespace Scope.Core
{
    public interface IHighlightAnnotation : IAnnotation, INotifyPropertyChanged, Scope.RemoteAR.IDeletableAnnotation
    {
        Color Color { get; }
        Vector3 LocalPosition { get; set; }
        float MaxSize { get; }
    }
}
