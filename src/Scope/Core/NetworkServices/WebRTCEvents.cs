/*
 * Event argument types for call signaling: a connect request with its token and remote SDP, a call
 * ending with its termination reason, an accepted call with the answer SDP, and an ICE candidate
 * with its media line index and mid. DocumentUploadProgress pairs a document descriptor with a
 * progress value, both fixed at construction.
 */
using System;

namespace Scope.Core.NetworkServices
{
    //when a call connect request comes in
    public class CallConnectRequestEventArgs : EventArgs
    {
        public Guid CallSessionId;
        public Guid RemotePeerId;
        public UdpKit.Token.IProtocolToken Token;
        public string RemoteSDP;
    }


    //when a call has finished
    public class CallEndedEventArgs : EventArgs
    {
        public Guid CallSessionId;
        public Guid RemotePeerId;
        public UdpKit.CallSessionTermination Reason;
    }

    // Answer is received from remote peer
    public class CallAcceptedEventArgs : EventArgs
    {
        public Guid CallSessionId;
        public Guid RemotePeerId;
        public string SDP;
    }

    public class ICECandidateEventArgs : EventArgs
    {
        public string Candidate;
        public int SDPMlineIndex;
        public string SDPMid;
    }

    public class DocumentUploadProgress
    {
        public Scope.Core.DocumentViewer.IOwnedDocumentDescriptor DocumentDescriptor { get; }
        public double Progress { get; }

        public DocumentUploadProgress(Scope.Core.DocumentViewer.IOwnedDocumentDescriptor descriptor, double progress)
        {
            DocumentDescriptor = descriptor;
            Progress = progress;
        }
    }
}
