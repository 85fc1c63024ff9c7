/*
 * Generic event arguments pairing the newly provided service with the one it replaced; the
 * constructor takes the new one first.
 */
using System;

namespace Scope.Core
{
    public class ServiceProviderEventArgs<T> : EventArgs
    {
        public readonly T NewService;
        public readonly T OldService;

        public ServiceProviderEventArgs(T newService, T oldService)
        {
            NewService = newService;
            OldService = oldService;
        }
    }
}
