/*
 * Reads metadata from older bundles, where the scenario name may be absent. Entry 0 is parsed as a
 * Version, and a missing entry 1 falls back to DefaultScenarioName.
 */
using System;

namespace Scope.BundleLoader
{
    public class BundleMetadataReadStrategy_pre_1_6_0 : IBundleMetadataReadStrategy<string[]>
    {
        public const string DefaultScenarioName = "Outdated Scenario";
        
        public BundleMetaData Read(string[] data)
        {
            var result = new BundleMetaData()
            {
                AuthoringPlatformVersion = new Version(data[0])
            };
            
            // Any entries after the second are ignored. An empty array still throws at data[0]
            // before this check is reached.
            if (data.Length >= 2)
            {
                result.ScenarioName = data[1];
            }
            else
            {
                result.ScenarioName = DefaultScenarioName;
            }

            return result;
        }
    }
}
