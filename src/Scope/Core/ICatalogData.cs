/*
 * A catalog's name and code together with the scenario descriptions it contains.
 */
using System.Collections.Generic;

namespace Scope.Core
{
    public interface ICatalogData
    {
        string CatalogName { get; }
        string CatalogCode { get; }
        IEnumerable<IScenarioDescription> Scenarios { get; }
    }
}
