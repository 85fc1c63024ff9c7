/*
 * Raises low-memory events, forces garbage collection and reports current managed memory use.
 */
using System;

namespace Scope.Core
{
    public interface IMemoryManagerService : IService
    {
        event EventHandler LowMemory;

        void CollectGarbage();
        long GetCurrentManagedMemoryUsage();
    }
}
