/*
 * Builds a registered call from a user, this device's platform type, a connected session and extra
 * name-value data.
 */
using System.Collections.Specialized;
namespace Scope.Core.NetworkServices
{
    public interface IRegisteredCallFactory
    {
        IRegisteredCall Create(Scope.WebModels.User user, Scope.Core.ARPlatform.PlatformType selfPlatformType, ConnectedSession session, NameValueCollection externalData);
    }
}
