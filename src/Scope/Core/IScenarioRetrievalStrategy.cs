/*
 * One pluggable way to fetch a list of scenario descriptions asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Scope.Core
{
  public interface IScenarioRetrievalStrategy
  {
    Task<IEnumerable<IScenarioDescription>> Retrieve();
  }
}
