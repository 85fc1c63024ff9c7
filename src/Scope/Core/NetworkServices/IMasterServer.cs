/*
 * Master-server contract that joins the session, connection-state, socket and error-relaying
 * interfaces with call signalling: it exposes the connection state, the peer ID, the protocol and
 * the local session. It also has calls to initiate, reconnect, accept, cancel, reject or end a
 * call session and to send ICE candidates. The caller passes its own SDP when initiating,
 * reconnecting or accepting, and the remote side's answers arrive through the four call events.
 */
using System;
using UdpKit.Interfaces;

namespace Scope.Core.NetworkServices
{
    public interface IMasterServer : IMasterServerSessionProvider,
                                     IMasterServerConnectionEventer,
                                     IMasterServerSocketProvider,
                                     IErrorRelayer,
                                     IService
    {
        event EventHandler<ICECandidateEventArgs> ICECandidateReceived;
        event EventHandler<CallAcceptedEventArgs> CallAccepted;
        event EventHandler<CallConnectRequestEventArgs> CallConnectRequest;
        event EventHandler<CallEndedEventArgs> CallEnded;

        MasterServerStates State { get; }
        Guid PeerId { get; }
        string Protocol { get; }
        LocalSession MySession { get; }

        void InitiateCallSession(IUserSession session, Guid callSessionId, byte[] token, string selfSDP);
        void ReconnectCallSession(Guid remotePeerId, Guid callSessionId, byte[] token, string selfSDP);
        void AcceptCallSession(Guid callSessionId, Guid remotePeerId, string SDP);
        void CancelCallSession(Guid callSessionId, Guid remotePeerId);
        void RejectCallSession(Guid callSessionId, Guid remotePeerId);
        void EndCallSession(Guid callSessionId, Guid remotePeerId);
        void SendICECandidate(Guid callSessionID, Guid remotePeerId, string candidate, int SDPMlineIndex, string SDPMid);
        /// <summary>
        /// SetBusy and RequestUnsetBusy both take the object that sets the busy mark or asks to
        /// clear it.
        /// </summary>
        void SetBusy(object source);
        void RequestUnsetBusy(object source);
    }
}
