/*
 * Generic resolver that holds a read-only list of service instances of type T, configured by V,
 * along with the current instance and an event for when it changes.
 */
using System;
using System.Collections.ObjectModel;

namespace Scope.Core.NetworkServices
{
    public interface INetworkServiceResolver<T, V> : IService
        where T : class, IServiceInstance
        where V : IServerConfiguration
    {
        event EventHandler OnServiceChanged;

        T CurrentInstance { get; }

        ReadOnlyCollection<T> Services { get; }

    }
}
