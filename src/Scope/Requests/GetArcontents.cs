/*
 * Fetches the published versions of a scenario as AR content descriptions and collects bundle
 * descriptions alongside them. The JSON reply is parsed into ArContent items from "data" and
 * ArBundle items from "included". The raw document is cached under the scenario's key and cache
 * version, so Cached can later rebuild the same list from it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Scope.Core;
using System;
using Newtonsoft.Json.Linq;
using static Scope.WebModels.Scenario;
using System.Linq;
using static Scope.Requests.URLFormatHelpers;
using static Scope.Endpoints;

namespace Scope.Requests
{
    public class GetArcontents : Request<IEnumerable<IArContentDescription>>, ICached<IEnumerable<IArContentDescription>>
    {
        public readonly IScenarioDescription scenario;

        /// <summary>
        /// Filled as a side effect of ParseResponse; each parse appends, so parsing both a fresh
        /// reply and the cache on one instance adds the bundles twice.
        /// </summary>
        public readonly List<IArBundleDescription> Bundles = new List<IArBundleDescription>();

        public bool IsCached {
            get {
                return Cache.Contains(user, CacheKey);
            }
        }

        string CacheKey {
            get {
                // Prefers GraphQLId and falls back to UniqueID when it is null; the same key is
                // used for storing and for reading.
                return scenario.GraphQLId ?? scenario.UniqueID;
            }
        }

        public GetArcontents(IScenarioDescription scenario, IUser user) : base(user, Endpoints.API_URL + URLFormat($"/api/v2/scenarios/{scenario.Id}/versions.json"))
        {
            this.scenario = scenario;
        }
        
        public override Error CustomHandleError(byte[] data, System.Net.HttpStatusCode statusCode)
        {
            return new Error(data, statusCode);
        }

        protected override Task<IEnumerable<IArContentDescription>> HandleResponse(byte[] data)
        {
            var str = System.Text.Encoding.UTF8.GetString(data);
            var jsonResponse = JObject.Parse(str);

            if (jsonResponse != null) {
                var arContents = ParseResponse(jsonResponse);
                // The reply is cached only when it yields at least one AR content.
                if (arContents.OrderByDescending(x => x.PublishedAt).FirstOrDefault() != null) {
                    string cacheKey = scenario.GraphQLId ?? scenario.UniqueID;
                    Cache.CacheDocument(user, cacheKey, jsonResponse, scenario.CacheVersion);
                }
                return Task.FromResult(arContents);
            }
            return Task.FromResult((IEnumerable<IArContentDescription>) null);
        }


        IEnumerable<IArContentDescription> ParseResponse(JObject response) {
            JToken bundlesToks = response["included"];
            JArray bundlesArray;
            if(bundlesToks != null) {
                bundlesArray = bundlesToks.Value<JArray>();

                foreach (JToken tok in bundlesArray) {
                    Bundles.Add(new ArBundle(tok));
                }
            }
            JToken dataArray = response["data"];
            if(dataArray != null) {
                List<Core.IArContentDescription> arContents = new List<Core.IArContentDescription>();
                JArray jsonArray = dataArray.Value<JArray>();

                foreach (JToken tok in jsonArray) {
                    arContents.Add(new ArContent(tok));
                }
                return arContents;
            }
            // A reply without "data" gives null rather than an empty list.
            return null;
        }

        public IEnumerable<IArContentDescription> Cached() {
            // Rebuilds the descriptions from the stored document; no version is compared here,
            // unlike DownloadVersioned.
            if (Cache.Contains(user, CacheKey))
                return ParseResponse(Cache.GetDocument(user, CacheKey));
            return null;
        }
    }
}
