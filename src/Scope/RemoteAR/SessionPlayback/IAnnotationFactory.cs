using UnityEngine;

namespace Scope.RemoteAR.SessionPlayback
{
    /// <summary>
    /// Handles the annotation wrapper instantiation.
    /// </summary>
    public interface IAnnotationFactory
    {
        /// <summary>
        /// Builds and returns an annotation depending on annotation type.
        /// </summary>
        /// <param name="annotationType">An annotation type.</param>
        /// <returns>An IPlaybackAnnotation object.</returns>
        IPlaybackAnnotation BuildAnnotation(PlayBackAnnotationType annotationType);

        /// <summary>
        /// Parent that will be assigned to IPlaybackAnnotation objects.
        /// </summary>
        Transform parent { get; set; }
    }
}
