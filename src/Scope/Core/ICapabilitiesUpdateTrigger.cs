/*
 * Triggers capability recalculation, either in general or for a given call session.
 */
namespace Scope.Core
{
    public interface ICapabilitiesUpdateTrigger : IService
    {
        void RecalculateCapabilitiesForCallSession(ICallSession callSession);
        void RecalculateCapabilities();
    }
}
