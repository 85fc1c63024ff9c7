/*
 * Read-only recent scenario data keyed by string, the last load time for a scenario, and events
 * for access time updates. The last load time is nullable, so a scenario may have none.
 */
using System;
using System.Collections.Generic;
using Scope.RemoteAR;

namespace Scope.Core
{
    public interface IRecentScenariosService : IService
    {
        event EventHandler<ScenarioAccessTimeUpdatedEventArgs> ScenarioAccessTimeUpdated;
        IReadOnlyDictionary<string, RecentScenarioPersistenceData> RecentScenariosData { get; }
        DateTime? GetLastLoadTime(IScenarioDescription scenario);
    }
}
