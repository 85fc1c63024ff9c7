/*
 * IWWWFactory with get-only proxy address and credentials, both left null.
 */
using System.Net;
using Foundation;
using Scope.Core;

namespace Scope.SessionFrameRenderer
{
    public class WWWFactory : IWWWFactory
    {
        public string ProxyAddress { get; }
        public NetworkCredential ProxyCredentials { get; }
    }
}
