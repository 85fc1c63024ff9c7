/*
 * A read-only view of a call session: its GUID, the UdpKit user session, the peer ID, the
 * contact's identity, the company context, the direction and the latest change. It also carries
 * the contact's system information, AR platform, start location and camera swap support.
 */
using System;
using Scope.Core.ARPlatform;

namespace Scope.Core
{
    public interface ICallSession
    {
        Guid CallSessionGUID { get; }
        UdpKit.Interfaces.IUserSession UserSession { get; }
        Guid ConnectedPeerID { get; }
        UserPermaLink ContactPermalink { get; }
        string ContactName { get; }
        ICompany CompanyContext { get; }
        CallDirection Direction { get; }
        CallSessionChange Change { get; }
        SystemInformation ContactSystemInformation { get; }
        PlatformType ContactARPlatform { get; }
        Scope.WebModels.Location ContactStartLocation { get; }
        bool ContactSupportsCameraSwap { get; }
    }
}
