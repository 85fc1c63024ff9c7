/*
 * Exposes the current region name and raises OnRegionNameChange when it changes.
 */
using System;

namespace Scope.Core.NetworkServices
{
    public interface IRegionNameNotifier : IService
    {
        event EventHandler OnRegionNameChange;
        string CurrentRegionName { get; }
    }
}
