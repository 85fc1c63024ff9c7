/*
 * Identifies an annotation space by canvas inset ID and tracking status, with same-space, equality
 * and deep-equality checks and a Guid conversion.
 */
using System;
using Scope.RemoteAR;

namespace Scope.Core
{
    public interface IAnnotationSpace
    {
        long CanvasInsetID { get; }
        TrackingStatus TrackingStatus { get; }
        bool SameSpace(IAnnotationSpace item);
        Guid ToGuid();
        bool Equals(object obj);
        bool DeepEquals(object obj);
    }
}
