/*
 * Describes the local user for networking. At construction it also builds the ServerProtocolToken
 * that carries that identity.
 */
using System;
using UdpKit.Token;

namespace Scope.Core.NetworkServices
{
    public class LocalSession
    {

        private static readonly UserPermaLink FALLBACK_PERMALINK = new UserPermaLink("<Unknown>");

        public string ContactName { get; protected set; }
        public UserPermaLink ContactPermalink { get; protected set; }
        public ICompany CompanyContext { get; private set; }
        public ServerProtocolToken Token{ get; private set; }
        public Guid PeerId{ get; private set; }

        public LocalSession(UserPermaLink permalink, string username, Guid peerId, ICompany company)
        {

            // A null permalink falls back to one shared placeholder, so the ToString call in the
            // token initializer never runs on null.
            ContactPermalink = permalink ?? FALLBACK_PERMALINK;
            ContactName = username;
            // The company is required, and its ID is copied into the token below.
            CompanyContext = company ?? throw new ArgumentNullException("company");
            PeerId = peerId;

            // The token is a snapshot. If a subclass later changes ContactName or
            // ContactPermalink, the token does not change with it.
            Token = new ServerProtocolToken
            {
                Name = ContactName,
                UserID = ContactPermalink.ToString(),
                PeerID = PeerId,
                CurrentCompanyID = company.ID
            };


        }
    }
}
