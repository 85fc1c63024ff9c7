/*
 * Extends the annotation service with calls to reset its tools for a given point calculator,
 * platform type and scale, and to set the annotation space.
 */
using Scope.RemoteAR;
using Scope.Core.ARPlatform;

namespace Scope.Core
{
    public interface IAnnotationServiceManager : IAnnotationService, IService, IObservableAnnotationOwner
    {
        void ResetTools(IPointCalculator pointCalculator, PlatformType platformType, float platformScale);
        void SetAnnotationSpace(IAnnotationSpace annotationSpace);
    }
}
