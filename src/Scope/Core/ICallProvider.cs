/*
 * Call enums for direction, session change reasons and connection state, plus the call service.
 * The service places outgoing calls, answers or rejects incoming ones, hangs up, and attaches
 * external data for the next call.
 */
using System.Collections.Specialized;

namespace Scope.Core
{
    public enum CallDirection
    {
        Incoming,
        Outgoing
    }

    public enum CallSessionChange
    {
        Initiated,
        Accepted,
        Connected,
        Cancelled,
        Rejected,
        NotAnswered,
        Disconnect,
        Incompatible,
        Error,
        Reconnecting
    }

    /// <summary>
    /// CallStates describes connection state, while CallSessionChange names transitions and
    /// outcomes such as Cancelled or Incompatible.
    /// </summary>
    public enum CallStates
    {
        Disconnected,
        Pending,
        Connecting,
        Connected,
        Reconnecting
    }

    public interface ICallService : ICallStateService, IService
    {
        bool CanCall { get; }
        
        void SetExternalDataForNextCall(UserPermaLink userPermalink, NameValueCollection externalData);
        void ConnectOutgoingCall(IContact contact, ICompany company);
        void AcceptIncomingCall();
        void RejectIncomingCall();
        void Hangup();
    }
}
