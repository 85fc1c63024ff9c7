/*
 * Resolver of TURN service instances from TURN configurations, which can also return all of its
 * TURN configurations as a list.
 */
using System.Collections.Generic;
using Scope.Core.NetworkServices.Turn;

namespace Scope.Core.NetworkServices
{
    public interface ITurnServiceResolver : INetworkServiceResolver<ITurnServiceInstance,
                                                                    ITurnConfiguration>
    {
        List<ITurnConfiguration> GetAllTurnConfigurations();
    }
}
