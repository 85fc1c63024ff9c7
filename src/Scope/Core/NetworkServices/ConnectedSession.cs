/*
 * Holds the state of one call between the local client and a remote peer: the contact's identity,
 * the peer and company the call belongs to, the SDP strings, and device details that arrive later.
 * A session is made by CreateForCaller for an outgoing call or CreateForCallee for an incoming
 * one. UpdateSession then fills in the contact's device, location, platform and version once the
 * remote InitiateConnectionEvent arrives. ConnectedTo can replace the peer ID afterwards.
 */
using System;
using UdpKit;
using UdpKit.Token;
using UdpKit.Interfaces;
using Scope.Core;
using Scope.Core.ARPlatform;
using Scope.WebModels;
using UnityEngine;

namespace Scope.Core.NetworkServices
{
    /// <summary>
    /// This class represents an active call between a local and remote client
    /// </summary>
    public class ConnectedSession : ICallSession
    {

        public string ContactName { get; private set; }
        public UserPermaLink ContactPermalink { get; private set; }

        // The guid of the remote peer
        public Guid ConnectedPeerID { get; set; }
        public IUserSession UserSession { get; private set; }
        public string RemoteSDP { get; set; }
        public string LocalSDP { get; set; }
        public ICompany CompanyContext { get; private set; }
        public PlatformType ContactARPlatform { get; private set; }
        public RuntimePlatform ClientRuntimePlatform { get; private set; }
        public SystemInformation ContactSystemInformation { get; private set; }
        public Location ContactStartLocation { get; private set; }
        public float ClientAltitude;
        public Guid CallSessionGUID { get; private set; }
        public Scope.RemoteAR.Version ClientVersion;
        public CallDirection Direction { get; private set; }
        public CallSessionChange Change { get; set; }
        public bool ContactSupportsCameraSwap { get; private set; }

        /// <summary>
        /// The constructor is private, so sessions come only from the two factory methods, and each
        /// factory sets the call direction.
        /// </summary>
        private ConnectedSession(UserPermaLink permaLink, string userName)
        {
            ContactPermalink = permaLink;
            ContactName = userName;
        }

        public static ConnectedSession CreateForCaller(IUserSession session, PlatformType arPlatform, ICompany company)
        {
            // The session's token must be a ServerProtocolToken. Otherwise the 'as' cast gives
            // null and the member reads below throw.
            ServerProtocolToken myToken = ProtocolTokenUtils.GetProtocolToken(session) as ServerProtocolToken;
            // The caller side makes a fresh call GUID. The callee side reuses the ID it received
            // instead.
            var connectedSession = new ConnectedSession(new UserPermaLink(myToken.UserID), myToken.Name)
            {
                ConnectedPeerID = myToken.PeerID,
                CompanyContext = company,
                UserSession = session,
                CallSessionGUID = Guid.NewGuid(),
                ContactARPlatform = arPlatform,
                Direction = CallDirection.Outgoing
            };

            return connectedSession;
        }

        /// <summary>
        /// The call ID and remote SDP come from the incoming request, not from a newly generated
        /// value. UserSession and the AR platform are not set on this path.
        /// </summary>
        public static ConnectedSession CreateForCallee(ServerProtocolToken token, Guid CallSessionId, Guid remotePeerId, string remoteSDP, ICompany company)
        {
            var connectedSession = new ConnectedSession(new UserPermaLink(token.UserID), token.Name)
            {
                CompanyContext = company,
                CallSessionGUID = CallSessionId,
                ConnectedPeerID = remotePeerId,
                RemoteSDP = remoteSDP,
                Direction = CallDirection.Incoming,
            };
            return connectedSession;
        }

        /// <summary>
        /// Overwrites the permalink and name set at construction with the event's values. It also
        /// fills the device, location, altitude, platform, version and camera swap fields, which
        /// keep their defaults until this runs.
        /// </summary>
        public void UpdateSession(global::InitiateConnectionEvent evnt)
        {
            //populate fields from our init event
            ContactPermalink = new UserPermaLink(evnt.UserID);
            ContactName = evnt.Username;
            ContactSystemInformation = new SystemInformation(evnt.DeviceOS, evnt.DeviceInfo, evnt.DeviceUniqueIdentifier);
            ContactStartLocation = new Location(evnt.Latitude, evnt.Longitude);
            ClientAltitude = evnt.Altitude;
            // The event's integer fields are cast straight to the enums. A value with no matching
            // enum member is kept as a bare number.
            ContactARPlatform = (PlatformType)evnt.ARPlatform;
            ClientRuntimePlatform = (RuntimePlatform)evnt.Platform;
            ClientVersion = new Scope.RemoteAR.Version(evnt.Version);
            ContactSupportsCameraSwap = evnt.SupportsCameraSwap;
        }

        /// <summary>
        /// Only the peer ID changes here. The contact and the call ID stay as they were.
        /// </summary>
        public void ConnectedTo(Guid peerId)
        {
            ConnectedPeerID = peerId;
        }
    }
}
