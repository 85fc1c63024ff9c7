/*
 * The three master-server connection states, reported by IMasterServer.State and
 * OnMasterStateChanged.
 */
namespace Scope.Core.NetworkServices
{
    public enum MasterServerStates
    {
        DISCONNECTED,
        CONNECTED,
        CONNECTING
    }
}
