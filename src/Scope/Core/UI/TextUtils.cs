/*
 * Formats a UDP endpoint as its address and port joined by a colon.
 */
using Scope.Core;

namespace Scope.Core.UI
{
    public static class TextUtils
    {
        public static string SimpleEndpoint(UdpKit.UdpEndPoint endPoint)
        {
            return string.Format("{0}:{1}", endPoint.Address, endPoint.Port);
        }
    }
}
