/*
 * Builds bundle metadata from a string array: entry 0 is parsed as a Version and entry 1 is the
 * scenario name, so both entries must be present.
 */
using System;

namespace Scope.BundleLoader
{
    public class BundleMetadataReadStrategy_1_6_0 : IBundleMetadataReadStrategy<string[]>
    {
        public BundleMetaData Read(string[] data)
        {
            return new BundleMetaData()
            {
                AuthoringPlatformVersion = new Version(data[0]),
                ScenarioName = data[1]
            };
        }
    }
}
