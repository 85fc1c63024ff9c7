/*
 * A tool processes the pointer-down state and an input ray on each update, reporting success, a
 * missing surface or an unknown error.
 */
using UnityEngine;

namespace Scope.Core
{
    public enum AnnotationToolUpdateResult { SUCCESS, FAILED_SURFACE_NOT_FOUND, UNKNOWN_ERROR };
    public interface IAnnotationTool : IAnnotationSettings
    {
        AnnotationToolUpdateResult UpdateInteraction(bool down, Ray inputRay);
        bool CanDrag();
    }
}
