/*
 * Awaitable checks for whether an expert or a peer has loaded the session, plus sending session
 * history.
 */
using System.Threading.Tasks;

namespace Scope.Core
{
  public interface IScenarioLoadingSynchronizer : IService
  {
    Task            HasExpertLoadedSessionWithHistoryAsync();
    Task            HasPeerLoadedSessionAsync();
    void            SendSessionHistory();
  }
}
