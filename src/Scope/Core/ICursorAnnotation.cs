/*
 * A cursor annotation with a color and a world position. Its position is set together with a
 * timestamp, it can be checked for staleness against a given time, and it can be deleted.
 */
using System;
using System.ComponentModel;
using UnityEngine;

namespace Scope.Core
{
    public interface ICursorAnnotation : IAnnotation, INotifyPropertyChanged
    {
        Color Color { get; }
        Vector3 WorldPosition { get; }
        bool IsCursorStaleAtTime(DateTime currentTime);
        void SetCurrentPosition(Vector3 worldPoint, DateTime currentTime);
        void Delete();
    }
}
