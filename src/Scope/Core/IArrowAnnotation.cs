/*
 * A deletable arrow annotation exposing its color, its scale and a settable local position.
 */
using System.ComponentModel;
using UnityEngine;

namespace Scope.Core
{
    public interface IArrowAnnotation : IAnnotation, INotifyPropertyChanged, Scope.RemoteAR.IDeletableAnnotation
    {
        Color Color { get; }
        Vector3 LocalPosition { get; set; }
        Vector3 LocalScale { get; }
    }
}
