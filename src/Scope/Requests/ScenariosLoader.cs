/*
 * Loads the scenario list for the user's current company and attaches company and
 * offline-availability data to each entry. A fresh response is parsed as a JSON array, stored in
 * Cache under the user and URL, and turned into Scenario objects. Cached() rebuilds the list from
 * that stored document without a request, keeping only scenarios whose published content is
 * cached. The user must be an ICompanyUser, because both the constructor and
 * SetCompanyForScenarios cast to it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Scope.Core;
using Scope.WebModels;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Scope.Requests
{
    public class ScenariosLoader : Request<IEnumerable<Scenario>>, ICached<IEnumerable<Scenario>>
    {
        bool ICached<IEnumerable<Scenario>>.IsCached => Cache.Contains(user, URL);

        public ScenariosLoader(IUser user) : base(user,
            Endpoints.API_URL +
            URLFormatHelpers.URLFormat("/api/v2/scenarios.json?company_id={0}", ((ICompanyUser)user).CurrentCompany.Permalink))
        {
        }

        /// <summary>
        /// Parsing runs on a thread-pool task; a top level that is not an array throws, and Request
        /// reports it as a ParseError.
        /// </summary>
        protected override async Task<IEnumerable<Scenario>> HandleResponse(byte[] data)
        {
            return await Task.Run(() =>
            {
                using (MemoryStream stream = new MemoryStream(data))
                using (StreamReader reader = new StreamReader(stream))
                using (JsonTextReader jsonReader = new JsonTextReader(reader))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    JArray obj = serializer.Deserialize<JArray>(jsonReader);
                    var ret = this.Deserialize(obj);
                    Debug.Log($"Got {ret.Count()} scenarios");
                    return ret;
                }
            });
        }

        /// <summary>
        /// Returns null, not an empty list, when nothing is stored for this user and URL.
        /// </summary>
        public IEnumerable<Scenario> Cached()
        {
            var obj = Cache.GetDocumentSet(user, this.URL);

            if (obj != null)
            {
                var ret = Scenario.GetScenarios(obj).Where(IsCached);
                this.SetCachedForScenarios(ret);
                this.SetCompanyForScenarios(ret);
                return ret;
            }

            return null;
        }

        /// <summary>
        /// A scenario counts as cached only when its published content has a download URL and the
        /// cache holds that URL at the scenario's version.
        /// </summary>
        private bool IsCached(Scenario scen)
        {
            if (scen.LastPublishedContent == null || string.IsNullOrEmpty(scen.LastPublishedContent.DownloadURL))
            {
                return false;
            }

            return Cache.ContainsVersion(this.user, scen.LastPublishedContent.DownloadURL, scen.Version);
        }

        private IEnumerable<Scenario> Deserialize(JArray obj)
        {
            // Stored before the scenarios are built, so Cached() can later rebuild from the same
            // array.
            Cache.CacheDocument(this.user, this.URL, obj, 0L);

            IEnumerable<Scenario> scenarios = Scenario.GetScenarios(obj);
            this.SetCompanyForScenarios(scenarios);
            this.SetCachedForScenarios(scenarios);
            return scenarios;
        }

        /// <summary>
        /// Company stays null when none of the user's companies has a matching ID.
        /// </summary>
        private void SetCompanyForScenarios(IEnumerable<Scenario> scenarios)
        {
            foreach (Scenario scenario in scenarios)
            {
                var match = ((ICompanyUser)this.user).GetCompanies()
                    .FirstOrDefault(c => c.ID == scenario.CompanyId);
                scenario.Company = match;
            }
        }

        private void SetCachedForScenarios(IEnumerable<Scenario> scenarios)
        {
            foreach (var scenario in scenarios)
            {
                scenario.Cached = this.IsCached(scenario);
            }
        }
    }
}
