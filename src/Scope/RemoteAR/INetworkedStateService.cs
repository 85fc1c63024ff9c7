/*
 * Holds this application's networked state, a settable IRARApplicationAnsible, and accepts other
 * applications' states, with events for an added state and for another state's transmit mode
 * changing; cleanup is a separate call.
 */
using System;

namespace Scope.RemoteAR
{
    public interface INetworkedStateService : Scope.Core.IService
    {
        void AddOtherApplicationState(IRARApplicationAnsible newState);
        IRARApplicationAnsible MyApplicationState { get; set; }

        event Action<TransmitMode> OnOtherTransmitModeChanged;

        event Action<IRARApplicationAnsible> OnAddOtherApplicationState;

        void CleanupApplicationState();
    }
}
