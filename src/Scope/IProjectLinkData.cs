/*
 * Project link fields: scenario name, optional scenario id, company name and an offline flag.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace
    Scope
{
    public interface IProjectLinkData
    {
        string ScenarioName { get; set; }
        int? ScenarioId { get; set; }
        string CompanyName { get; set; }
        bool Offline { get; set; }
    }

}
