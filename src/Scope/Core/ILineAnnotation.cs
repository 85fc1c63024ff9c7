/*
 * A line annotation built from points appended with Add. Its color, width and point list are
 * settable, and it supports deletion and reports whether the current user owns it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

namespace Scope.Core
{
    public interface ILineAnnotation : IAnnotation, INotifyPropertyChanged
    {
        IEnumerable<Vector3> Points { get; set; }
        Color Color { get; set; }
        float Width { get; set; }
        void Add(Vector3 pt);
        void Delete();
        bool isOwnedByCurrentUser { get; }
    }
}
